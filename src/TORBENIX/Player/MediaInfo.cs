/*
 * Reads a transport stream recording through TSreader, first its head and then its tail, to find
 * its duration from clock values and its aspect ratio from the first video sequence header. Take
 * keeps the first value of each clock and overwrites the last, so the head scan sets the start and
 * the tail scan sets the end. ReadAudioTracks works on its own: it finds the program map through
 * the program association table and lists the map's audio streams.
 */
using System.Collections.Generic;
using System.IO;
using TORBENIX.Basics;
using TORBENIX.Generator.CFParser;
using TORBENIX.Projects;
using TORBENIX.TS;

namespace TORBENIX.Player
{
    /// <summary>
    /// Size, duration and aspect ratio of a transport stream recording: the duration from its
    /// first and last PCR (else PTS), the aspect ratio from the MPEG video sequence header.
    /// </summary>
    public class MediaInfo
    {
        /// <summary>
        /// Bytes read at each end of the file; a file no larger than this is read twice from its
        /// start.
        /// </summary>
        private const int ScanBytes = 4 * 1024 * 1024;

        private long firstClock = -1, lastClock = -1, firstPts = -1, lastPts = -1;

        public MediaInfo(string filename)
        {
            AR_str = "";
            FileSize = new FileInfo(filename).Length;
            Scan(filename, 0, true);
            // Cleared so the end values come from the tail scan alone; if that scan finds none,
            // the duration falls back to PTS or to zero.
            lastClock = lastPts = -1;
            // Rounded down to a whole number of packets so that the reader starts on a packet
            // boundary.
            Scan(filename, System.Math.Max(0, (FileSize - ScanBytes) / TSreader.PacketSize * TSreader.PacketSize), false);
            long ticks90k = firstClock >= 0 && lastClock > firstClock ? lastClock - firstClock
                : (firstPts >= 0 && lastPts > firstPts ? lastPts - firstPts : 0);
            // Scales 90 kHz ticks by 1000/9, so 90,000 ticks (one second) become 10,000,000.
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
                    // Packets with fewer than four payload bytes are left out of the PTS and the
                    // header search.
                    if (payload >= TSreader.PacketSize - 4)
                        continue;
                    if (reader.Pts >= 0)
                        Take(ref firstPts, ref lastPts, reader.Pts);
                    var packet = reader.Packet;
                    if (first && AR_str.Length == 0)
                        for (int i = payload; i + 7 < TSreader.PacketSize; i++)
                            if (packet[i] == 0 && packet[i + 1] == 0 && packet[i + 2] == 1 && packet[i + 3] == 0xB3)
                            {
                                // The four bytes after the start code hold the 12-bit width and
                                // height, so the high nibble of byte i+7 is the aspect ratio code.
                                AR_str = MetaDataConverter.ToDisplayAspectRatio(packet[i + 7] >> 4);
                                break;
                            }
                }
        }

        /// <summary>
        /// The audio streams (MPEG audio, AAC, AC-3) that the program map of the recording lists:
        /// their PIDs, and their languages where a descriptor gives them.
        /// </summary>
        public static List<AudioTrack> ReadAudioTracks(string filename)
        {
            var tracks = new List<AudioTrack>();
            int pmt = -1;
            using (var reader = new TSreader(filename, 0, ScanBytes))
                while (reader.Next())
                {
                    var packet = reader.Packet;
                    // The payload's first byte is the pointer field to the section; with no
                    // payload, adding PacketSize pushes section past the packet, so the check
                    // below skips it.
                    int section = reader.PayloadStart + 1 + (reader.PayloadStart < TSreader.PacketSize ? packet[reader.PayloadStart] : TSreader.PacketSize);
                    if (!reader.UnitStart || section + 16 > TSreader.PacketSize)
                        continue;
                    // The section length counts from its third byte; subtracting 4 leaves out the
                    // CRC at its end.
                    int end = System.Math.Min(TSreader.PacketSize, section + 3 + ((packet[section + 1] & 0x0F) << 8 | packet[section + 2])) - 4;
                    for (int i = section + 8; reader.Pid == 0 && packet[section] == 0 && pmt < 0 && i + 4 <= end; i += 4)
                        pmt = (packet[i] | packet[i + 1]) == 0 ? -1 : (packet[i + 2] & 0x1F) << 8 | packet[i + 3];
                    if (reader.Pid != pmt || packet[section] != 2)
                        continue;
                    for (int i = section + 12 + ((packet[section + 10] & 0x0F) << 8 | packet[section + 11]), info = 0; i + 5 <= end; i += 5 + info)
                    {
                        info = (packet[i + 3] & 0x0F) << 8 | packet[i + 4];
                        var track = new AudioTrack { Position = (packet[i + 1] & 0x1F) << 8 | packet[i + 2] };
                        // Types 3 and 4 are MPEG audio, 0x0F and 0x11 AAC, and 0x81 AC-3; type 6
                        // counts as audio only with an AC-3 (0x6A) or enhanced AC-3 (0x7A)
                        // descriptor.
                        bool audio = packet[i] == 3 || packet[i] == 4 || packet[i] == 0x0F || packet[i] == 0x11 || packet[i] == 0x81;
                        for (int d = i + 5; d + 2 <= System.Math.Min(end, i + 5 + info); d += 2 + packet[d + 1])
                        {
                            audio |= packet[i] == 6 && (packet[d] == 0x6A || packet[d] == 0x7A);
                            // The ISO 639 language descriptor's first three bytes are the language
                            // code.
                            if (packet[d] == 0x0A && d + 5 <= end)
                                track.Description = System.Text.Encoding.ASCII.GetString(packet, d + 2, 3);
                        }
                        if (audio)
                            tracks.Add(track);
                    }
                    // Only the first program map section found is read.
                    return tracks;
                }
            return tracks;
        }

        private static void Take(ref long first, ref long last, long value)
        {
            if (first < 0)
                first = value;
            last = value;
        }
    }
}
