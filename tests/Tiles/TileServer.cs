using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DraneVio.Tests.Tiles
{
    /// <summary>
    /// Local tile server on 127.0.0.1: records every request and answers red PNG tiles, 404 while
    /// Fail is set, and Xml to MapGuide resource requests.
    /// </summary>
    internal sealed class TileServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly byte[] tile;
        public readonly List<string> Requests = new List<string>();
        public readonly string Root;
        public bool Fail;
        /// <summary>A request waits while this holds for it.</summary>
        public Func<string, bool> Holds = query => false;
        public string Xml;

        public TileServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(Root);
            listener.Start();
            using (Bitmap bmp = new Bitmap(256, 256))
            using (MemoryStream png = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(Color.Red);
                bmp.Save(png, ImageFormat.Png);
                tile = png.ToArray();
            }
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string[] Seen(string part)
        {
            lock (Requests)
                return Requests.FindAll(r => r.Contains(part)).ToArray();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                // Each request is answered on a thread of its own, so a held one keeps no other waiting.
                new Thread(() => Answer(context)) { IsBackground = true }.Start();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string query = context.Request.Url.PathAndQuery;
            lock (Requests)
                Requests.Add(query);
            while (Holds(query))
                Thread.Sleep(10);
            byte[] body = tile;
            context.Response.ContentType = "image/png";
            if (query.Contains("GETRESOURCECONTENT"))
            {
                body = Encoding.UTF8.GetBytes(Xml);
                context.Response.ContentType = "text/xml";
            }
            else if (Fail)
            {
                body = new byte[0];
                context.Response.StatusCode = 404;
            }
            // A client that gave up while its request was held has closed the connection.
            try
            {
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
