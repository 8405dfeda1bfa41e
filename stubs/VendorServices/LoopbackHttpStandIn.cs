// Base of the stand-ins for the vendor's web services: an HTTP server on 127.0.0.1 that answers
// every request with the text that Respond gives; RequestLine holds the request it answers.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace VendorServices
{
    public abstract class LoopbackHttpStandIn : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        protected LoopbackHttpStandIn()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        protected string RequestLine { get; private set; }

        protected abstract string Respond();

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                        RequestLine = reader.ReadLine();
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        byte[] body = Encoding.UTF8.GetBytes(Respond());
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(body, 0, body.Length);
                    }
                }
            }
            catch (SocketException) { }
            catch (InvalidOperationException) { } // stopped: disposed, or not listening
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
