using System.IO;
using TORBENIX.Basics;
using TORBENIX.Generator.CFParser;

namespace TORBENIX.Player
{
    /// <summary>
    /// Size, duration and aspect ratio of a transport stream recording: the duration from its
    /// first and last PCR (else PTS), the aspect ratio from the MPEG video sequence header.
    /// </summary>
    public class MediaInfo
    {
        public const int PacketSize = 188;
        private const int ScanBytes = 4 * 1024 * 1024;

        private long firstClock = -1, lastClock = -1, firstPts = -1, lastPts = -1;

        public MediaInfo(string filename)
        {
            AR_str = "";
            FileSize = new FileInfo(filename).Length;
            using (var stream = File.OpenRead(filename))
            {
                Scan(stream, 0, true);
                lastClock = lastPts = -1;
                Scan(stream, System.Math.Max(0, (FileSize - ScanBytes) / PacketSize * PacketSize), false);
            }
            long ticks90k = firstClock >= 0 && lastClock > firstClock ? lastClock - firstClock
                : (firstPts >= 0 && lastPts > firstPts ? lastPts - firstPts : 0);
            Duration = MetaDataConverter.TicksToDuration(ticks90k * 1000 / 9);
        }

        public long FileSize { get; private set; }
        public DateTimeSpan Duration { get; private set; }
        public string AR_str { get; private set; }

        private void Scan(Stream stream, long from, bool first)
        {
            stream.Position = from;
            var packet = new byte[PacketSize];
            for (long read = 0; read < ScanBytes && stream.Read(packet, 0, PacketSize) == PacketSize; read += PacketSize)
            {
                if (packet[0] != 0x47)
                    continue;
                int payload = 4;
                if ((packet[3] & 0x20) != 0)
                {
                    int length = packet[4];
                    if (length > 6 && (packet[5] & 0x10) != 0)
                        Take(ref firstClock, ref lastClock, ((long)packet[6] << 25) | ((long)packet[7] << 17) | ((long)packet[8] << 9) | ((long)packet[9] << 1) | ((long)packet[10] >> 7));
                    payload = 5 + length;
                }
                if ((packet[3] & 0x10) == 0 || payload >= PacketSize - 4)
                    continue;
                bool unitStart = (packet[1] & 0x40) != 0;
                if (unitStart && packet[payload] == 0 && packet[payload + 1] == 0 && packet[payload + 2] == 1
                    && payload + 13 < PacketSize && (packet[payload + 7] & 0x80) != 0)
                {
                    int p = payload + 9;
                    Take(ref firstPts, ref lastPts, ((long)(packet[p] & 0x0E) << 29) | ((long)packet[p + 1] << 22)
                        | ((long)(packet[p + 2] & 0xFE) << 14) | ((long)packet[p + 3] << 7) | ((long)packet[p + 4] >> 1));
                }
                if (first && AR_str.Length == 0)
                    for (int i = payload; i + 7 < PacketSize; i++)
                        if (packet[i] == 0 && packet[i + 1] == 0 && packet[i + 2] == 1 && packet[i + 3] == 0xB3)
                        {
                            AR_str = MetaDataConverter.ToDisplayAspectRatio(packet[i + 7] >> 4);
                            break;
                        }
            }
        }

        private static void Take(ref long first, ref long last, long value)
        {
            if (first < 0)
                first = value;
            last = value;
        }
    }
}
