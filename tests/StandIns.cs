/*
 * Starts "python3 server.py" in the nearest stubs folder on a free loopback port, which it passes
 * in STUBS_PORT, and keeps each line the process writes to standard error. The constructor returns
 * once a known URL downloads. If the process exits or the URL never answers, it throws with the
 * collected log. Seen searches that log, and Dispose kills the process and waits for it to exit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DraneVio.Tests
{
    /// <summary>
    /// The stand-in web services of stubs/ (server.py, with MapServer), started on a free port of
    /// 127.0.0.1 and stopped again; keeps the request lines that the server logs.
    /// </summary>
    internal sealed class StandIns : IDisposable
    {
        private readonly Process process;
        private readonly List<string> log = new List<string>();
        public readonly string Root;

        public StandIns()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = "http://127.0.0.1:" + port + "/";
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up the parent directories from the base directory until one holds
            // stubs/server.py.
            while (!File.Exists(Path.Combine(dir, "stubs", "server.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            ProcessStartInfo start = new ProcessStartInfo("python3", "server.py");
            start.WorkingDirectory = Path.Combine(dir, "stubs");
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            start.EnvironmentVariables["STUBS_PORT"] = port.ToString();
            process = Process.Start(start);
            // Lines arrive on another thread, so adding to the log and reading it in Seen both
            // lock the same list.
            process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e) { lock (log) log.Add(e.Data); };
            process.BeginErrorReadLine();
            // The first start also makes the elevation grid.
            for (int i = 0; i < 600 && !process.HasExited; i++)
            {
                // Polls every 100 ms, up to 600 times (about a minute), and stops early if the
                // process exits. The first download that succeeds returns from the constructor.
                try
                {
                    using (WebClient client = new WebClient())
                    {
                        client.Proxy = null;
                        client.DownloadData(Root + "Gaia/GaiaOnlineData.xml");
                        return;
                    }
                }
                catch (WebException)
                {
                    Thread.Sleep(100);
                }
            }
            // Reached on time-out or exit: a still-running process is killed, and the exception
            // carries the log lines joined by newlines.
            if (!process.HasExited)
                process.Kill();
            lock (log)
                throw new InvalidOperationException("The stand-ins did not start: " + string.Join("\n", log));
        }

        /// <summary>
        /// Returns the logged lines that contain part. Null lines, which standard error can report
        /// at end of stream, are skipped.
        /// </summary>
        public string[] Seen(string part)
        {
            lock (log)
                return log.FindAll(line => line != null && line.Contains(part)).ToArray();
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
