using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TORBENIX.Conversion {

	public partial class MediaFileProtocol {

		/// <summary>
		/// The port the receiver serves on; the connection to a receiver uses it.
		/// </summary>
		public static Int32 Port = 2376;

		/// <summary>
		/// Reads away what the receiver sent unasked (its answer to a keep-alive), then sends
		/// the connection sign <see cref="CON_CHAR"/> that starts each request.
		/// </summary>
		private void OperationsOverActiveConnection(NetworkStream nStream)
		{
			while (nStream.DataAvailable)
				nStream.ReadByte();
			Byte[] b = Encoding.ASCII.GetBytes(CON_CHAR);
			nStream.Write(b, 0, b.Length);
		}

		/// <summary>
		/// Reads what the receiver has sent of a recording so far into b: 0 when nothing is
		/// there yet, else the number of bytes.
		/// </summary>
		private Int32 ReadRecordData(NetworkStream nStream, Byte[] b)
		{
			Int32 j = 0;
			while (j < b.Length && (nStream.DataAvailable || (j > 0 && WaitForData(nStream))))
			{
				Int32 n = nStream.Read(b, j, b.Length - j);
				if (n == 0)
					return -1;
				j += n;
			}
			return j;
		}

		private static Boolean WaitForData(NetworkStream nStream)
		{
			Thread.Sleep(100);
			return nStream.DataAvailable;
		}
	}
}
