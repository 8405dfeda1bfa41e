/*
 * Talks to a receiver box over TCP, on port 2376 by default, using a byte-level protocol. It finds
 * boxes by probing hosts that share the local address's first three octets, connects, reads the
 * box description, lists folders, downloads, uploads and deletes recordings, and ends the session
 * or shuts the box down. ConnectToReceiver stores the open connection in tcpClient, and every
 * command method after it uses that field, so a successful connect must come first. Each exchange
 * places OperationsOverActiveConnection calls between its writes and reads.
 * TryToDetectReceiver(bool) fills ReceiverIpList, and GetRecord only asks the box for a recording
 * size while that list is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Diagnostics;
using TORBENIX.Basics;

namespace TORBENIX.Conversion {


	public partial class MediaFileProtocol {

		/// <summary>
		/// GetRecord returns Ok after a full download and USER_ABORT when the box reports size 0;
		/// its other failures surface as exceptions.
		/// </summary>
		public enum Status {
			Ok,
			ERROR,
			USER_ABORT
		}

		/// <summary>
		/// Set by ConnectToReceiver and read by every command method; it stays null until the first
		/// connect attempt reaches the box.
		/// </summary>
		TcpClient tcpClient;




		/// <summary>
		/// Replaced by each TryToDetectReceiver(bool) call, even with an empty map, and maps each
		/// found address to its description.
		/// </summary>
		public Dictionary<IPAddress, String> ReceiverIpList;

		private Dictionary<int, String> _pendings;

		private Boolean _canceled;


		public Int32 Progress = 0;
		/// <summary>
		/// GetRecord sets this to the .ts path before any data arrives, so it holds the path even
		/// when the download then fails.
		/// </summary>
		public String LastDownloadedTsFile;
		public Boolean CancelProgress = false; //use this to cancel progress
		/// <summary>
		/// Three bell characters. GetBoxDesc treats the first one as a field separator, and
		/// GetRecord's handshake waits for them.
		/// </summary>
		const string CON_CHAR = "\a\a\a";

		/// <summary>
		/// 40 ticks, which is 4 microseconds.
		/// </summary>
		static TimeSpan MIN_REQUIRED = new TimeSpan(40);

		public MediaFileProtocol()
		{

		}

		public static IPAddress LocalIPAddress()
		{
			if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
			{
				return null;
			}

			IPHostEntry host;
			IPAddress localIP = new IPAddress(0);
			host = Dns.GetHostEntry(Dns.GetHostName());
			foreach (IPAddress ip in host.AddressList)
			{
				if (ip.IsIPv6SiteLocal)
					continue;
				if (ip.AddressFamily == AddressFamily.InterNetwork)
				{
					localIP = ip;
					break;
				}
			}
			return localIP;
		}

        /// <summary>
        /// Probes one host on the local subnet and returns a default pair with a null key when
        /// there is no network, no answer, no connection or an empty description.
        /// </summary>
        public KeyValuePair<IPAddress, String> TryToDetectReceiver(int subIp)
        {
            var found = new KeyValuePair<IPAddress, String>();


            IPAddress local = LocalIPAddress();
            if (local == null)
                return found;
            // Keeps everything up to and including the last dot, so for local a.b.c.20 the prefix
            // is "a.b.c." and subIp 7 tests a.b.c.7.
            string subNet = local.ToString().Substring(0, local.ToString().LastIndexOf('.') + 1);
            String devDesc;
            IPAddress testAddress;

            testAddress = IPAddress.Parse(subNet + subIp);
            if (TestConnection(testAddress))
            {
                TcpClient tc = new TcpClient(testAddress.ToString(), 2376);
                // Polls Connected every 100 ms for up to 60 rounds, which is 6 s.
                for (int y = 0; y < 60; y++)
                {
                    if (tc.Connected)
                        break; //got connected
                    else
                        Thread.Sleep(100);
                }
                if (!tc.Connected)
                    return found;

                // The same call order as the scan loop: one OperationsOverActiveConnection, then
                // the description (GetBoxDesc first calls it again itself), then two more calls
                // before closing.
                OperationsOverActiveConnection(tc.GetStream());
                devDesc = GetBoxDesc(tc);
                OperationsOverActiveConnection(tc.GetStream());
                OperationsOverActiveConnection(tc.GetStream());
                tc.Close();

                if (!String.IsNullOrEmpty(devDesc))
                    found = new KeyValuePair<IPAddress, string>(testAddress, devDesc);
                

            }

            return found;
        }

        /// <summary>
        /// Scans host numbers 1 to 253 on the local subnet and returns true if any box answered
        /// with a description. cancelFirstFound both shows the progress dialog and stops the scan
        /// at the first box found.
        /// </summary>
        public Boolean TryToDetectReceiver(bool cancelFirstFound)
        {
            var IpListLocal = new Dictionary<IPAddress, String>();

            // The map was just created, so this block always runs.
            if (IpListLocal.Count == 0)
            {
                IPAddress local = LocalIPAddress();
                if (local == null)
                    return (ReceiverIpList = IpListLocal).Count > 0;
                string subNet = local.ToString().Substring(0, local.ToString().LastIndexOf('.') + 1);
                String devDesc;
                IPAddress testAddress;

                ProgressDialog dlgS = null;
                if (cancelFirstFound)
                {
                    dlgS = new ProgressDialog();
                    dlgS.Show("Suche nach DVB-C Digitalboxen...");
                }
                try
                {
                    string s;
                    int i = 0;
                    for (int subIp = 1; subIp < 254; subIp++)
                    {
                        // i only increases at every 50th host, so i % 5 is 0 only for hosts 1 to
                        // 50 and 251 to 253; the cancel flag is checked only during those hosts.
                        if (i % 5 == 0)
                        {
                            if (dlgS != null)
                            {
                                if (dlgS._canceled)
                                {
                                    dlgS.Close();
                                    dlgS = null;
                                    break;
                                }
                            }
                        }

                        if (subIp % 5 == 0)
                        {
                            if (dlgS != null)
                            {
                                // Updated at every fifth host; for example host 55 has i = 1 and
                                // shows "2/50".
                                s = "Suche nach DVB-C Digitalboxen " + (i + 1) + "/50 ...";
                                dlgS.Text = s;
                                // Spins until the dialog's label1 shows exactly the new text, so
                                // the scan stalls until that text arrives.
                                do { } while (dlgS.label1.Text != s);
                            }
                        }

                        if (subIp % 50 == 0)
                            i++;


                        testAddress = IPAddress.Parse(subNet + subIp);
                        if (TestConnection(testAddress))
                        {
                            TcpClient tc = new TcpClient(testAddress.ToString(), 2376);
                            for (int y = 0; y < 60; y++)
                            {
                                if (tc.Connected)
                                    break; //got connected
                                else
                                    Thread.Sleep(100);
                            }
                            // A host that passes TestConnection but never reports Connected stops
                            // the whole scan, not just that host.
                            if (!tc.Connected)
                                break;

                            OperationsOverActiveConnection(tc.GetStream());
                            devDesc = GetBoxDesc(tc);
                            OperationsOverActiveConnection(tc.GetStream());
                            OperationsOverActiveConnection(tc.GetStream());
                            tc.Close();
                            if (!String.IsNullOrEmpty(devDesc))
                            {
                                // Each host number is visited once, so Add never meets a duplicate
                                // key here.
                                IpListLocal.Add(testAddress, devDesc);
                                if (cancelFirstFound)
                                    break;
                            }

                        }
                    }
                }
                finally
                {
                    // Closes the dialog unless the cancel branch already closed it and set it to
                    // null.
                    if (dlgS != null)
                        dlgS.Close();
                }


            }
            return (ReceiverIpList = IpListLocal).Count > 0;
        }

        public Boolean CheckIp(string ip)
        {
            IPAddress ipAdd;
            // An unparseable string gives false without any network test.
            return IPAddress.TryParse(ip, out ipAdd) && CheckIp(ipAdd);
        }
		public Boolean CheckIp(IPAddress ip)
		{
			// Each probe waits at most 75 ms (see TestConnection), so an unreachable host costs
			// about 150 ms.
			return TestConnection(ip, Port) || TestConnection(ip, 22);
		}

		public Boolean ConnectToReceiver(string ip)
		{
			return ConnectToReceiver(ip, true);
		}
		public Boolean ConnectToReceiver(string ip, Boolean noEx)
		{
			IPAddress ipAd;
			if (!IPAddress.TryParse(ip, out ipAd))
				throw new Exception("IP-Adresse konnte nicht gelesen werden! ");
			return ConnectToReceiver(ipAd, noEx);
		}
		public Boolean ConnectToReceiver(IPAddress ipAd)
		{
			return ConnectToReceiver(ipAd, true);
		}
		public Boolean ConnectToReceiver(IPAddress ipAd, Boolean noEx)
		{
			// The lock serialises connect attempts. IsConnected writes a probe byte, so an
			// existing live link is reused instead of being replaced.
			lock (this)
			{

				if (IsConnected)
					return true;

				int i = 0;

				try
				{
					{

						// The loop condition is false, so the body runs once; the break only
						// leaves that single pass.
						do
						{
							if (!ipAd.ToString().Contains("0.0.0.") && TestConnection(ipAd, Port))
							{
								tcpClient = new TcpClient(ipAd.ToString(), Port);

								// Waits up to 2300 rounds of 100 ms, which is 230 s, for
								// Connected.
								for (int y = 0; y < 2300; y++)
								{
									if (tcpClient.Connected)
										break;
									else
										Thread.Sleep(100);
								}


								// Five descriptions are read and discarded; each read blocks until
								// the box sends a separator or the stream ends.
								GetBoxDesc();
								GetBoxDesc();
								GetBoxDesc();
								GetBoxDesc();
								GetBoxDesc();

								break;
							}
						}
						while (false && i++ < 3);
					}

					if (tcpClient != null && tcpClient.Connected)
					{

						// Returns true only after a further 100 ms pause.
						System.Threading.Thread.Sleep(100);
						return true;
					}
				}
				catch (Exception ex)
				{
					System.Diagnostics.Debug.Write(ex.ToString());
					// With noEx true the exception is only logged, and the method falls through to
					// the assert and returns false.
					if (noEx == false)
						throw;
				}


			}

			// In debug builds a failed connect with noEx set raises an assertion before returning
			// false.
			if (noEx)
				System.Diagnostics.Debug.Assert(false, "Could not reach receiver");

			return false;
		}




        /// <summary>
        /// Starts an asynchronous connect and waits at most 75 ms. A completed connect that fails
        /// with a SocketException gives false, and an unfinished one gives whatever Connected
        /// reports. The socket is disposed on return in every case.
        /// </summary>
        public static Boolean TestConnection(IPAddress ipAddress, Int32 port = 2376)
        {
            var ep = new IPEndPoint(ipAddress, port);
            using (var s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                var result = s.BeginConnect(ep, null, null);
                var waitSucess = result.AsyncWaitHandle.WaitOne(75, false);
                if (result.IsCompleted && waitSucess)
                {
                    try
                    {
                        s.EndConnect(result);
                    }
                    catch (SocketException)
                    {
                        return false;
                    }
                }

                return s.Connected;
            }
        }


        /// <summary>
        /// Reading this property writes one 0x00 byte into the protocol stream each time, including
        /// at the start of ConnectToReceiver. An endpoint text beginning with "localhost" skips the
        /// Connected check.
        /// </summary>
        public Boolean IsConnected
        {
            get
            {
                if (tcpClient == null)
                    return false;

                if (/*USE localhost ONLY FOR TESTING */!tcpClient.Client.RemoteEndPoint.ToString().StartsWith("localhost") && !tcpClient.Connected)
                    return false;

                try
                {
                    // We try to send a package over the TCP connection to check the connection. 
                    // If the sending fails, we assume the connection is lost and we return that.
                    tcpClient.GetStream().WriteByte(0x00);
                }
                catch
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// The description that the box of the connection (client, else the receiver's) sends.
        /// </summary>
        public String GetBoxDesc(TcpClient client = null)
        {
            // Reads one byte at a time from the given client, or from tcpClient when client is
            // null. It skips leading separators (\a, 0x14, 0x1b) and then collects bytes up to the
            // next separator, which it consumes. For example, \a \a A B 0x14 gives "AB". It
            // returns "" when the stream ends first. GetRecord parses this text as the recording
            // size.
            NetworkStream nStream = (client != null ? client : tcpClient).GetStream();
            OperationsOverActiveConnection(nStream);

            StringBuilder sb = new StringBuilder();
            Byte[] b = new Byte[1];
            int i = nStream.Read(b, 0, 1);

            if (i == 0)
                return ""; // Keine Daten vorhanden?!?! Parallel sendung?!?

            // Skips any run of separator bytes before the text starts.
            for (; 0 < i && (b[0] == CON_CHAR[0] || b[0] == 0x14 || b[0] == 0x1b);)
                i = nStream.Read(b, 0, 1);
            if (i == 0)
            {
                return "";
            }

            // Each byte maps to one char with no decoding.
            for (; 0 < i && !(b[0] == CON_CHAR[0] || b[0] == 0x14 || b[0] == 0x1b);)
            {

                sb.Append((char)b[0]);

                i = nStream.Read(b, 0, 1);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Sends the path segments, each followed by "/" (["a","b"] becomes "a/b/"), then reads
        /// entries until a 0 byte. Each entry is a number field and a name field, which are turned
        /// into a FileSystemData.
        /// </summary>
        public List<FileSystemData> GetFolder(List<string> path)
        {
            NetworkStream nStream = tcpClient.GetStream();
            OperationsOverActiveConnection(nStream);

            {
                String folder = "";
                foreach (string s in path)
                    folder += s + "/"; // working-folder
                Byte[] b = Encoding.ASCII.GetBytes(folder);
                nStream.Write(b, 0, b.Length);
            }

            List<FileSystemData> returnList = new List<FileSystemData>();
            {
                while (true)
                {
                    // GET <Type> <ID>
                    // GET 1 <FOLDER-NAME>
                    // GET 2 <FILE-NAME>
                    Int32 i = nStream.ReadByte();
                    if (i == 0) // a list ends with a nul
                        break;
                    const Int32 STRING_LENGTH = 256;
                    // The byte just read starts the field, and up to 255 more are read after it.
                    TerminatedString s = new TerminatedString(i);
                    Byte[] b = new Byte[STRING_LENGTH];

                    Int32 j = nStream.Read(b, 0, STRING_LENGTH - 1);
                    s.AddData(b, 0, j);

                    int n = -1;
                    // The fallback runs when Read returned anything other than 255 bytes, which a
                    // network read can do, or when the text is not an integer.
                    if (j + 1 != STRING_LENGTH || !int.TryParse(s.Data, out n))
                    {
                        s = new TerminatedString(i);
                        s.AddData(b, 0, j);
                        // The fallback reads a length field from two bytes, then that many plus
                        // one bytes, then up to 256 bytes more for the number.
                        TerminatedString sn = new TerminatedString(nStream.ReadByte());
                        sn.AddData(nStream.ReadByte());

                        b = new Byte[int.Parse(sn.Data) + 1];
                        j = nStream.Read(b, 0, int.Parse(sn.Data) + 1);
                        sn.AddData(b, 0, j);
                        b = new Byte[STRING_LENGTH];
                        j = nStream.Read(b, 0, STRING_LENGTH); // int n
                        s.AddData(b, 0, j);
                        // If the number is still not a full-size integer field, the listing is
                        // aborted with an exception.
                        if (j + 1 != STRING_LENGTH || !int.TryParse(s.Data, out n))
                            throw new Exception("programm fehler");

                    }

                    i = nStream.ReadByte();
                    TerminatedString t = new TerminatedString(i);
                    b = new Byte[STRING_LENGTH];
                    j = nStream.Read(b, 0, STRING_LENGTH - 1);
                    t.AddData(b, 0, j);
                    if (j + 1 != STRING_LENGTH) //long name?
                    {
                        t = new TerminatedString(i);
                        t.AddData(b, 0, j);
                        // The name uses the same length-prefixed fallback, without the integer
                        // check.
                        TerminatedString sn = new TerminatedString(nStream.ReadByte());
                        sn.AddData(nStream.ReadByte());

                        b = new Byte[int.Parse(sn.Data) + 1];
                        j = nStream.Read(b, 0, int.Parse(sn.Data) + 1);
                        sn.AddData(b, 0, j);

                        b = new Byte[STRING_LENGTH];
                        j = nStream.Read(b, 0, STRING_LENGTH); // string t
                        t.AddData(b, 0, j);
                    }
                    returnList.Add(new FileSystemData(n, s.ToString(), t.ToString()));

                }
            }
            return returnList;
        }

		/// <summary>
		/// Forces a .ts extension ("x.mpg" becomes "x.ts"), sends the recording id as decimal
		/// ASCII, reads the size, and writes size bytes to destPath. It then echoes the four
		/// closing bytes back to the box.
		/// </summary>
		public Status GetRecord(Int32 id, String destPath)
		{
			if (Path.GetExtension(destPath).ToLower() != ".ts")
				destPath = Path.ChangeExtension(destPath, "ts");

			LastDownloadedTsFile = destPath;

			NetworkStream nStream = tcpClient.GetStream();
			OperationsOverActiveConnection(nStream);

			{
				Byte[] idb = Encoding.ASCII.GetBytes(id.ToString());
				nStream.Write(idb, 0, idb.Length);
			}
			OperationsOverActiveConnection(nStream);
			UInt32 size = 0;
			Boolean partially = false;
			while (true)
			{
				if (ReceiverIpList != null)
				{
					String sizeDesc = GetBoxDesc(); // empty when the receiver sent no data
					// Without ReceiverIpList the size is taken as 0 and the size request is
					// skipped.
					size = sizeDesc.Length == 0 ? 0 : UInt32.Parse(sizeDesc);
				}
				else
					size = 0;

				{
					// This marker is written on every pass, whatever size was read.
					Byte[] rcr = { 0x14, 0x52, 0x43, 0x52 }; // "RCR" :)
					nStream.Write(rcr, 0, rcr.Length);
				}

				if (size == 0) // handle unexpected behaviour
				{
					OperationsOverActiveConnection(nStream);

					// An existing file of at most 67297712 bytes is deleted and the loop asks for
					// the size again. A larger file is kept and gives USER_ABORT. With no file,
					// the method waits 5 s and then gives USER_ABORT.
					if (File.Exists(destPath))
					{
						Boolean delete = false;
						var fi = new FileInfo(destPath);

						if (fi.Length > 67297712)
						{
							partially = true;
						}
						else
							delete = true;
						if (delete)
						{
							fi.Delete();
							continue;
						}
					}
					else
						Thread.Sleep(5000);
					return Status.USER_ABORT;
				}


				// Wait for "\a\a\a\GET "
				const int END_OF_STREAM = -1;
				Int32 c = 0;
				Int32 i = 0;
				// The first byte must be \a; after it, any \a, space or tab counts, and any other
				// byte resets the count to 1. For example, "\a\a\a " reaches 4.
				while (i < 4 && (c = nStream.ReadByte()) != -1)
				{
					if (i == 0 && c == CON_CHAR[0])
						i++;
					else if (i > 0 && c == CON_CHAR[1])
						i++;
					else if (i > 0 && c == CON_CHAR[2])
						i++;
					else if (i > 0 && (c == ' ' || c == '\t'))
						i++;
					else if (i > 0 && (c != ' ' || c != '\t'))
						i = 1;
				}
				// A stream end during the handshake throws instead of creating the file.
				if (END_OF_STREAM == c)
					throw new Exception("Can't read from stream.");

				var filename = new TerminatedString();

				// 10 MiB read buffer.
				Byte[] b = new Byte[1024 * 1024 * 10];
				if (partially)
				{
					size = 987654321;
				}
				Int32 j = 0;
				Basics.Timestamp d1 = Basics.Timestamp.Now;
				Basics.Logger.Instance.Debug("");
				// File.Create truncates any file already at destPath.
				FileStream fs = File.Create(destPath);
				try
				{
					// the recording's bytes, then the 4 bytes that end it
					for (long left = size; left > 0; left -= j)
					{
						// Each read is capped at what is left, so exactly size bytes reach the
						// file; a read of 0 throws.
						j = nStream.Read(b, 0, (int)Math.Min(b.Length, left));
						if (j == 0)
							throw new Exception("Can't read from stream.");
						fs.Write(b, 0, j);
					}
					for (j = 0; j < 4; j++)
						filename.AddData(nStream.ReadByte());
				}
				finally
				{
					// The file is closed and the size, duration and speed are logged even when the
					// download throws.
					fs.Close();
					FileInfo f = new FileInfo(destPath);
					Basics.Timestamp d2 = Basics.Timestamp.Now;
					Basics.Logger.Instance.Debug("Filesize: " + (float)f.Length / 1048576 +
						" MB  Duration: " + ((float)(d2 - d1)).ToString() +
						" Speed: " + (float)(((float)f.Length / 1048576) / (d2 - d1)));
				}

				// Sends back the trailing bytes collected above, FIELD_LENGTH bytes long.
				nStream.Write(filename.Bytes, 0, TerminatedString.FIELD_LENGTH);
				return Status.Ok;
			}
		}

		/// <summary>
		/// Sends "RECORD_DEL &lt;id&gt;\n". Any byte received afterwards counts as success, since
		/// its value is not checked; false means the stream ended.
		/// </summary>
		public Boolean DeleteRecord(Int32 id)
		{
			NetworkStream nStream = tcpClient.GetStream();
			OperationsOverActiveConnection(nStream);

			Byte[] b = Encoding.ASCII.GetBytes("RECORD_DEL " + id.ToString() + "\n");
			nStream.Write(b, 0, b.Length);

			OperationsOverActiveConnection(nStream);
			b = new Byte[1];
			Int32 j = nStream.Read(b, 0, 1);
			if (j == 0)
				return false;
			OperationsOverActiveConnection(nStream);
			return true;
		}

		/// <summary>
		/// Uploads a local file. It sends the name with dots in the base name replaced
		/// ("my.show.mpg" becomes "my_show.ts"), then "save\0" with four zero bytes, then the
		/// decimal size, then "{", the original name and "save\0" separators, then the data, and
		/// finally "save\0".
		/// </summary>
		public Boolean PutRecord(string tsFile)
		{
			FileInfo fiFile = new FileInfo(tsFile);
			NetworkStream nStream = tcpClient.GetStream();

			OperationsOverActiveConnection(nStream);

			//Replaces all periods in file to matıch the vent file output 
			string filename = (Path.GetFileNameWithoutExtension(fiFile.Name).Replace(".", "_")) + ".ts";

			//Now we send a request with the file name
			Byte[] b = Encoding.ASCII.GetBytes(filename + "\n");
			nStream.Write(b, 0, b.Length);

			// the client waits until the server says 'ok'
			OperationsOverActiveConnection(nStream);

			//Sent  the so-called query to the receiver to obtain information about the necessary actions associated with[ storage on the device
			b = new Byte[4];
			Byte[] sc = Encoding.ASCII.GetBytes("save" + "\0"); // required string with NUL
			nStream.Write(sc, 0, sc.Length);
			nStream.Write(b, 0, b.Length);

			// the client now waits until the server says 'ok'.
			OperationsOverActiveConnection(nStream);

			//Now we send the filesize
			b = Encoding.ASCII.GetBytes(fiFile.Length.ToString() + "\n");
			nStream.Write(b, 0, b.Length);

			//Emits a notification to make the upload fast.
			//When the server receives such a message, the receiver prepares itself to receive data from the transfer.
			OperationsOverActiveConnection(nStream);

			//Name that specification needed to save the file on the receiver and then sends it
			b = Encoding.ASCII.GetBytes("{");
			nStream.Write(b, 0, b.Length);
			nStream.Write(sc, 0, sc.Length);

			//Name of the data lead
			b = Encoding.ASCII.GetBytes(fiFile.Name + "\n");
			nStream.Write(b, 0, b.Length);
			nStream.Write(sc, 0, sc.Length);

			// Ready to recieve file
			OperationsOverActiveConnection(nStream);

			//Time to transfer files.
			//Checks the fileslength and divides into 4k (4096) sized chunks, and sends the remainder directly afterwords. 
			b = new Byte[4096];
			using (FileStream fsMovie = fiFile.OpenRead())
			{
				// Sends full 4096-byte blocks, then the remainder; a 10000-byte file goes as 4096
				// + 4096 + 1808.
				while (fsMovie.Length - fsMovie.Position >= 4096)
				{
					fsMovie.Read(b, 0, 4096);
					nStream.Write(b, 0, 4096);
				}
				b = new Byte[(int)(fsMovie.Length % 4096)];
				fsMovie.Read(b, 0, (int)(fsMovie.Length % 4096));
				nStream.Write(b, 0, (int)(fsMovie.Length % 4096));
				nStream.Write(sc, 0, sc.Length);
			}
			// Returns true whenever no exception occurs, since no reply is checked.
			return true;
		}

		/// <summary>
		/// Only runs OperationsOverActiveConnection on the open stream, which needs a prior
		/// connect.
		/// </summary>
		public void SendKeepAlive()
		{
			NetworkStream nStream = tcpClient.GetStream();
			OperationsOverActiveConnection(nStream);
		}

		/// <summary>
		/// Sends "EXIT\n" only while the client reports Connected; tcpClient itself stays open and
		/// assigned.
		/// </summary>
		public void EndConnection()
		{
			if (tcpClient.Connected)
			{
				NetworkStream nStream = tcpClient.GetStream();
				OperationsOverActiveConnection(nStream);
				Byte[] b = Encoding.ASCII.GetBytes("EXIT\n");
				nStream.Write(b, 0, b.Length);
				OperationsOverActiveConnection(nStream);
			}
		}

		/// <summary>
		/// Sends "SHUTDOWN\n" without checking Connected first, so tcpClient must already be set.
		/// </summary>
		public void ShutdownBox()
		{
			NetworkStream nStream = tcpClient.GetStream();
			OperationsOverActiveConnection(nStream);
			Byte[] b = Encoding.ASCII.GetBytes("SHUTDOWN\n");
			nStream.Write(b, 0, b.Length);
			OperationsOverActiveConnection(nStream);
		}



	}
}
