using System.IO;
using TORBENIX.Basics;
using TORBENIX.Generator.CFParser;
using TORBENIX.TS;

namespace TORBENIX.Player
{
    /// <summary>
    /// Size, duration and aspect ratio of a transport stream recording: the duration from its
    /// first and last PCR (else PTS), the aspect ratio from the MPEG video sequence header.
    /// </summary>
    public class MediaInfo
    {
        private const int ScanBytes = 4 * 1024 * 1024;

        private long firstClock = -1, lastClock = -1, firstPts = -1, lastPts = -1;

        public MediaInfo(string filename)
        {
            AR_str = "";
            FileSize = new FileInfo(filename).Length;
            Scan(filename, 0, true);
            lastClock = lastPts = -1;
            Scan(filename, System.Math.Max(0, (FileSize - ScanBytes) / TSreader.PacketSize * TSreader.PacketSize), false);
            long ticks90k = firstClock >= 0 && lastClock > firstClock ? lastClock - firstClock
                : (firstPts >= 0 && lastPts > firstPts ? lastPts - firstPts : 0);
            Duration = MetaDataConverter.TicksToDuration(ticks90k * 1000 / 9);
        }

        public long FileSize { get; private set; }
        public DateTimeSpan Duration { get; private set; }
        public string AR_str { get; private set; }

        private void Scan(string filename, long from, bool first)
        {
            using (var reader = new TSreader(filename, from, from + ScanBytes))
                while (reader.Next())
                {
                    if (reader.Pcr >= 0)
                        Take(ref firstClock, ref lastClock, reader.Pcr / 300);
                    int payload = reader.PayloadStart;
                    if (payload >= TSreader.PacketSize - 4)
                        continue;
                    if (reader.Pts >= 0)
                        Take(ref firstPts, ref lastPts, reader.Pts);
                    var packet = reader.Packet;
                    if (first && AR_str.Length == 0)
                        for (int i = payload; i + 7 < TSreader.PacketSize; i++)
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
