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
        private bool resync;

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

        /// <summary>
        /// The packet's PCR in 27 MHz ticks; -1 when it carries none.
        /// </summary>
        public long Pcr
        {
            get
            {
                var p = Packet;
                if ((p[3] & 0x20) == 0 || p[4] <= 6 || (p[5] & 0x10) == 0)
                    return -1;
                return ((((long)p[6] << 25) | ((long)p[7] << 17) | ((long)p[8] << 9) | ((long)p[9] << 1) | ((long)p[10] >> 7)) * 300
                    + (((p[10] & 1) << 8) | p[11]));
            }
        }

        /// <summary>
        /// The PTS (90 kHz) of the PES that the packet starts; -1 when it starts none or the PES has none.
        /// </summary>
        public long Pts
        {
            get
            {
                var p = Packet;
                int start = PayloadStart;
                if (!UnitStart || start + 13 >= PacketSize || p[start] != 0 || p[start + 1] != 0 || p[start + 2] != 1 || (p[start + 7] & 0x80) == 0)
                    return -1;
                start += 9;
                return ((long)(p[start] & 0x0E) << 29) | ((long)p[start + 1] << 22) | ((long)(p[start + 2] & 0xFE) << 14)
                    | ((long)p[start + 3] << 7) | ((long)p[start + 4] >> 1);
            }
        }

        /// <summary>
        /// Reads the next packet. Where one does not start with the sync byte (bytes were lost),
        /// it goes on to the next packet start: a sync byte followed by the next packet's (or the
        /// end).
        /// </summary>
        public bool Next()
        {
            var prefix = new byte[Prefix];
            while (stream.Position + Prefix + PacketSize <= end)
            {
                Position = stream.Position;
                stream.Read(prefix, 0, Prefix);
                stream.Read(Packet, 0, PacketSize);
                if (Packet[0] == 0x47 && (!resync || SyncAt(stream.Position + Prefix)))
                {
                    resync = false;
                    return true;
                }
                resync = true;
                int sync = Array.IndexOf(Packet, (byte)0x47, 1);
                stream.Position = Position + (sync > 0 ? sync : PacketSize);
            }
            return false;
        }

        private bool SyncAt(long position)
        {
            if (position + PacketSize > end)
                return true;
            long back = stream.Position;
            stream.Position = position;
            bool sync = stream.ReadByte() == 0x47;
            stream.Position = back;
            return sync;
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
