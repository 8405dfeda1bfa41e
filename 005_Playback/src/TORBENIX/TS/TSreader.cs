using System;
using System.IO;

namespace TORBENIX.TS
{
    /// <summary>
    /// Reads the transport stream packets of a file between two byte positions: 188-byte
    /// packets, or 192-byte ones (a 4-byte time code before each) as M2TS files hold them.
    /// </summary>
    public class TSreader : IDisposable
    {
        public const int PacketSize = 188;
        private readonly Stream stream;
        private readonly long end;

        public TSreader(string file, long start, long end)
        {
            stream = File.OpenRead(file);
            this.end = Math.Min(end, stream.Length);
            Prefix = DetectPrefix();
            stream.Position = start;
            Packet = new byte[PacketSize];
        }

        /// <summary>
        /// 0 for TS, 4 for M2TS.
        /// </summary>
        public int Prefix { get; private set; }

        /// <summary>
        /// The packet last read, without the time code.
        /// </summary>
        public byte[] Packet { get; private set; }

        /// <summary>
        /// Where the packet last read starts in the file.
        /// </summary>
        public long Position { get; private set; }

        public int Pid
        {
            get { return ((Packet[1] & 0x1F) << 8) | Packet[2]; }
        }

        public bool UnitStart
        {
            get { return (Packet[1] & 0x40) != 0; }
        }

        public int ContinuityCounter
        {
            get { return Packet[3] & 0x0F; }
        }

        public bool HasPayload
        {
            get { return (Packet[3] & 0x10) != 0; }
        }

        /// <summary>
        /// Where the payload starts in Packet; PacketSize when it has none.
        /// </summary>
        public int PayloadStart
        {
            get
            {
                if (!HasPayload)
                    return PacketSize;
                return (Packet[3] & 0x20) != 0 ? Math.Min(PacketSize, 5 + Packet[4]) : 4;
            }
        }

        public bool Next()
        {
            var prefix = new byte[Prefix];
            while (stream.Position + Prefix + PacketSize <= end)
            {
                Position = stream.Position;
                stream.Read(prefix, 0, Prefix);
                stream.Read(Packet, 0, PacketSize);
                if (Packet[0] == 0x47)
                    return true;
            }
            return false;
        }

        private int DetectPrefix()
        {
            var head = new byte[2 * 4 + PacketSize + 1];
            int read = stream.Read(head, 0, head.Length);
            bool ts = head[0] == 0x47 && head[PacketSize] == 0x47;
            return !ts && read == head.Length && head[4] == 0x47 && head[PacketSize + 8] == 0x47 ? 4 : 0;
        }

        public void Dispose()
        {
            stream.Dispose();
        }
    }
}
