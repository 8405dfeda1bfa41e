using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TORBENIX.Tests
{
    /// <summary>
    /// An anonymous FTP server that may write, on 127.0.0.1, serving a folder of its own: Debian's
    /// python3-pyftpdlib, stopped when disposed.
    /// </summary>
    public sealed class FtpServer : IDisposable
    {
        private readonly Process process;

        public FtpServer(int port)
        {
            Port = port;
            // The Folder property is set by its initializer before this body runs, so its path is
            // ready here. The -w option grants write access and -d sets the served folder.
            process = Process.Start(new ProcessStartInfo("/usr/bin/python3",
                "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d \"" + Folder.Path + "\"")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Both redirected streams are read asynchronously so the child never stalls on a full
            // pipe.
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // Tries to connect up to 101 times, 100 ms apart, for about 10 s in all. Once i
            // reaches 100 the exception filter fails and the SocketException escapes the
            // constructor.
            for (int i = 0; ; i++)
            {
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) when (i < 100) { Thread.Sleep(100); }
            }
        }

        public int Port { get; private set; }

        public TempFolder Folder { get; } = new TempFolder();

        public static string Url(int port) { return "ftp://127.0.0.1:" + port + "/"; }

        /// <summary>A port on 127.0.0.1 that nothing listens on.</summary>
        public static int FreePort()
        {
            // Port 0 makes the system pick an unused port, which is read back and released when
            // the listener stops.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // WaitForExit comes before the folder is deleted, so the ended server no longer holds
            // it.
            process.Kill();
            process.WaitForExit();
            Folder.Dispose();
        }
    }
}
