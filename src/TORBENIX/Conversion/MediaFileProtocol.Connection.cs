using System;
using System.Net.Sockets;
using System.Text;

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
	}
}
