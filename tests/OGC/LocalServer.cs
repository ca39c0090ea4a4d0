/*
 * Runs an HttpListener on a loopback port picked by briefly binding a TcpListener to port 0, and
 * answers requests one at a time on a single background thread. Reply stores the content type and
 * body that every later request receives, and Serve records each request's raw URL and body before
 * answering. Tests set a reply, send requests to Address, then read LastUrl and LastBody. Dispose
 * closes the listener, which ends the serving thread.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DraneVio.Tests.OGC
{
    /// <summary>
    /// HTTP server on 127.0.0.1 that answers every request with the reply set last and keeps the
    /// last request's path, query and body.
    /// </summary>
    internal sealed class LocalServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private string contentType;
        private byte[] body;

        public LocalServer()
        {
            // Port 0 makes the system choose a free port; the probe is stopped so the HttpListener
            // can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            this.Address = new Uri("http://127.0.0.1:" + port + "/ows");
            this.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        public Uri Address { get; private set; }
        public string LastUrl { get; private set; }
        public string LastBody { get; private set; }

        public void Reply(string contentType, string text)
        {
            // Each "$ADDR" is replaced with the server's own absolute address before UTF-8
            // encoding, so a reply can point back at this server.
            this.Reply(contentType, Encoding.UTF8.GetBytes(text.Replace("$ADDR", this.Address.AbsoluteUri)));
        }

        public void Reply(string contentType, byte[] bytes)
        {
            this.contentType = contentType;
            this.body = bytes;
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose has closed the listener, and the catch then ends
                // the loop and the thread.
                try { context = this.listener.GetContext(); }
                catch { return; }
                this.LastUrl = context.Request.RawUrl;
                this.LastBody = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.ContentType = this.contentType;
                context.Response.OutputStream.Write(this.body, 0, this.body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            this.listener.Close();
        }
    }
}
