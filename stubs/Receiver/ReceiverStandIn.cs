// Stands in for the TV receiver (a DVB-C box with a disk) that the program reaches over TCP by
// TORBENIX.Conversion.MediaFileProtocol, on the receiver's port 2376. It serves that protocol on
// 127.0.0.1 (port 0 or a given port) with the recordings (files) of a folder: box description,
// folder list, sending, receiving and deleting recordings, keep-alive, end and shutdown.
//
// The protocol as the client writes and reads it:
// - every request starts with the connection sign "\a\a\a"; bytes 0x00 between requests are
//   connection probes;
// - a sign that nothing follows (no byte for QuietMs) is answered "\a\a\a" + text + ESC: the box
//   description, or the size of the recording asked for;
// - "<folder>/.../" sets the working folder and lists it: per file a field of 256 bytes with its
//   number, one with its name (each ASCII, NUL-filled), and a NUL at the end;
// - "<number>", then the size asked for, then "\x14RCR": the recording is sent as "\a\a\a " +
//   its bytes + "\x14RCR"; the client answers with a field of 256 bytes;
// - "RECORD_DEL <number>\n" deletes a recording;
// - "<name>.ts\n", "save\0", "<size>\n", "{save\0", "<file name>\n", "save\0", and after the next
//   sign the bytes of the file and "save\0": a recording saved into the working folder;
// - "EXIT\n" ends the connection, "SHUTDOWN\n" the receiver, each at the next sign.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIns.Receiver
{
    public sealed class ReceiverStandIn : IDisposable
    {
        /// <summary>How long a request may pause before the receiver takes it as complete.</summary>
        public const int QuietMs = 300;

        private const string Sign = "\a\a\a";
        private const string RecordRequest = "\x14RCR";
        private const int FieldLength = 256;

        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly List<Session> sessions = new List<Session>();
        private readonly Dictionary<int, string> recordings = new Dictionary<int, string>();
        private int nextNumber = 1;

        public ReceiverStandIn(string folder, int port = 0, string description = "Receiver stand-in")
        {
            Folder = folder;
            Description = description;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public string Folder { get; private set; }

        public string Description { get; private set; }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>Stops listening, lets the sessions take in what the clients sent (up to 5 s), then closes them.</summary>
        public void Dispose()
        {
            listener.Stop();
            var deadline = DateTime.Now.AddSeconds(5);
            Session[] open;
            lock (clients)
                open = sessions.ToArray();
            while (DateTime.Now < deadline && open.Any(session => !session.Idle))
                Thread.Sleep(10);
            lock (clients)
                foreach (var client in clients)
                    client.Close();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    var session = new Session(this, client.Client);
                    lock (clients)
                    {
                        clients.Add(client);
                        sessions.Add(session);
                    }
                    new Thread(() => Serve(client, session)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (InvalidOperationException) { } // stopped: disposed, or not listening
        }

        private void Serve(TcpClient client, Session session)
        {
            try
            {
                using (client)
                    session.Run();
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            finally { session.Ended = true; }
        }

        private int NumberOf(string path)
        {
            lock (recordings)
            {
                foreach (var entry in recordings)
                    if (entry.Value == path)
                        return entry.Key;
                recordings[nextNumber] = path;
                return nextNumber++;
            }
        }

        private string PathOf(int number)
        {
            lock (recordings)
            {
                string path;
                return recordings.TryGetValue(number, out path) && File.Exists(path) ? path : null;
            }
        }

        private sealed class Session
        {
            private const int End = -1, Quiet = -2;

            private readonly ReceiverStandIn receiver;
            private readonly Socket socket;
            private readonly byte[] buffer = new byte[65536];
            private int position, length;

            private string workingFolder;
            private string asked;          // the recording asked for by number, while it is asked for
            private bool askedNumber, sizeSent;
            private List<string> put;      // the lines of a recording being saved
            private bool ending, shutdown;
            private volatile bool waiting;

            public volatile bool Ended;

            /// <summary>Ended, or waiting for a request with all that was sent taken in (Shutdown's own session counts).</summary>
            public bool Idle
            {
                get
                {
                    if (Ended || shutdown)
                        return true;
                    lock (this)
                        return waiting && socket.Available == 0;
                }
            }

            public Session(ReceiverStandIn receiver, Socket socket)
            {
                this.receiver = receiver;
                this.socket = socket;
                workingFolder = receiver.Folder;
            }

            public void Run()
            {
                var text = new StringBuilder();
                bool sign = false;
                while (true)
                {
                    int c = Next(sign || text.Length > 0 ? QuietMs : -1);
                    if (c == End)
                        return;
                    if (c == Quiet)
                    {
                        if (text.Length > 0)
                            Request(Take(text));
                        else
                            Answer();
                        sign = false;
                    }
                    else if (c == Sign[0])
                    {
                        if (text.Length > 0)
                            Request(Take(text));
                        Next(-1);
                        Next(-1);
                        if (ending)
                        {
                            if (shutdown)
                                receiver.Dispose();
                            return;
                        }
                        sign = !ReceiveFile();
                    }
                    else if (c == '\n' || c == 0)
                    {
                        if (text.Length > 0)
                            Request(Take(text));
                    }
                    else
                    {
                        text.Append((char)c);
                        sign = false;
                    }
                }
            }

            private static string Take(StringBuilder text)
            {
                string s = text.ToString();
                text.Clear();
                return s;
            }

            private void Answer()
            {
                string text = receiver.Description;
                if (askedNumber)
                {
                    text = asked == null ? "0" : new FileInfo(asked).Length.ToString();
                    sizeSent = asked != null;
                }
                Send(Encoding.ASCII.GetBytes(Sign + text + "\x1b"));
            }

            private void Request(string s)
            {
                if (put != null)
                    put.Add(s);
                else if (s.StartsWith("RECORD_DEL "))
                {
                    string path = receiver.PathOf(int.Parse(s.Substring(11)));
                    if (path != null)
                        File.Delete(path);
                }
                else if (s == "EXIT")
                    ending = true;
                else if (s == "SHUTDOWN")
                    ending = shutdown = true;
                else if (s.EndsWith("/"))
                    List(s);
                else if (s == RecordRequest)
                    SendRecording();
                else if (s.All(char.IsDigit))
                {
                    askedNumber = true;
                    sizeSent = false;
                    asked = receiver.PathOf(int.Parse(s));
                }
                else if (s.EndsWith(".ts"))
                    put = new List<string> { Path.GetFileName(s) };
            }

            private void List(string folder)
            {
                workingFolder = Path.Combine(receiver.Folder, folder.TrimStart('/'));
                var list = new MemoryStream();
                foreach (string file in Directory.GetFiles(workingFolder).OrderBy(f => f, StringComparer.Ordinal))
                {
                    Field(list, receiver.NumberOf(file).ToString());
                    Field(list, Path.GetFileName(file));
                }
                list.WriteByte(0);
                Send(list.ToArray());
            }

            private static void Field(Stream to, string text)
            {
                var field = new byte[FieldLength];
                byte[] b = Encoding.ASCII.GetBytes(text);
                Array.Copy(b, field, Math.Min(b.Length, FieldLength - 1));
                to.Write(field, 0, field.Length);
            }

            private void SendRecording()
            {
                if (sizeSent)
                {
                    var data = new MemoryStream();
                    byte[] b = Encoding.ASCII.GetBytes(Sign + " ");
                    data.Write(b, 0, b.Length);
                    b = File.ReadAllBytes(asked);
                    data.Write(b, 0, b.Length);
                    b = Encoding.ASCII.GetBytes(RecordRequest);
                    data.Write(b, 0, b.Length);
                    Send(data.ToArray());
                    Receive(Stream.Null, FieldLength); // the client's receipt
                }
                askedNumber = sizeSent = false;
                asked = null;
            }

            /// <summary>After the sign that follows the lines of a recording being saved: its bytes.</summary>
            private bool ReceiveFile()
            {
                if (put == null || put.Count < 6)
                    return false;
                using (var file = File.Create(Path.Combine(workingFolder, put[0])))
                    Receive(file, long.Parse(put[2]));
                Receive(Stream.Null, "save\0".Length);
                put = null;
                return true;
            }

            private void Send(byte[] b)
            {
                socket.Send(b);
            }

            /// <summary>The next byte; Quiet when none comes within waitMs (unless -1); End at the end.</summary>
            private int Next(int waitMs)
            {
                if (position == length)
                {
                    waiting = true;
                    bool quiet = !socket.Poll(waitMs >= 0 ? waitMs * 1000 : -1, SelectMode.SelectRead);
                    lock (this)
                    {
                        waiting = false;
                        if (quiet)
                            return Quiet;
                        position = 0;
                        length = socket.Receive(buffer);
                    }
                    if (length == 0)
                        return End;
                }
                return buffer[position++];
            }

            private void Receive(Stream to, long count)
            {
                while (count > 0)
                {
                    if (position == length)
                    {
                        position = 0;
                        length = socket.Receive(buffer);
                        if (length == 0)
                            throw new IOException("The connection ended.");
                    }
                    int n = (int)Math.Min(count, length - position);
                    to.Write(buffer, position, n);
                    position += n;
                    count -= n;
                }
            }
        }
    }
}
