/*
 * The Write overloads stream two table packets and then the requested number of video packets.
 * Each packet starts as a blank Packet, so a file is (packets + 2) × 188 bytes: 50 packets give 52
 * × 188 = 9776 bytes. Only the first video packet carries the aspect code. The clocks rise evenly,
 * so the last packet's clock matches the requested duration.
 */
using System.IO;
using System.Linq;

namespace TORBENIX.Tests
{
    /// <summary>
    /// Writes small transport streams: PAT, PMT, then video packets on PID 0x100 carrying PCRs,
    /// an MPEG-2 sequence header and PES headers with PTS.
    /// </summary>
    public static class TsFile
    {
        public const int VideoPid = 0x100;

        /// <param name="aspectCode">MPEG aspect ratio code: 2 for 4:3, 3 for 16:9.</param>
        /// <param name="chroma">chroma format of the sequence extension (1 4:2:0, 3 4:4:4); 0: none.</param>
        public static void Write(string path, double seconds, int aspectCode = 3, int packets = 50, int chroma = 0)
        {
            // File.Create replaces any existing file at path.
            using (var stream = File.Create(path))
                Write(stream, seconds, aspectCode, packets, chroma);
        }

        public static void Write(Stream stream, double seconds, int aspectCode, int packets, int chroma)
        {
            {
                stream.Write(Section(0, new byte[] { 0x00, 0x00, 0xB0, 0x0D, 0x00, 0x01, 0xC1, 0x00, 0x00, 0x00, 0x01, 0xE0, 0x20 }), 0, 188);
                stream.Write(Section(0x20, new byte[] { 0x00, 0x02, 0xB0, 0x12, 0x00, 0x01, 0xC1, 0x00, 0x00, 0xE1, 0x00, 0xF0, 0x00, 0x02, 0xE1, 0x00, 0xF0, 0x00 }), 0, 188);
                for (int i = 0; i < packets; i++)
                {
                    // Clocks run evenly on the 90 kHz scale, from 0 at the first packet to seconds
                    // × 90000 at the last. For example, 2 seconds over 50 packets gives 0, 3673
                    // and so on up to 180000.
                    long clock = (long)(seconds * 90000 * i / (packets - 1));
                    stream.Write(Video(i, clock, i == 0 ? aspectCode : 0, chroma), 0, 188);
                }
            }
        }

        private static byte[] Section(int pid, byte[] section)
        {
            // A table packet keeps continuity counter 0, and its section starts right after the
            // 4-byte header, with the rest left as 0xFF.
            var p = Packet(pid, true, 0);
            p[3] = 0x10;
            System.Array.Copy(section, 0, p, 4, section.Length);
            return p;
        }

        private static byte[] Video(int counter, long clock, int aspectCode, int chroma)
        {
            var p = Packet(VideoPid, true, counter);
            // The low four bits of byte 3 carry the continuity counter, so it wraps every 16
            // packets.
            p[3] = (byte)(0x30 | (counter & 0x0F));
            // The length 7 at byte 4 covers bytes 5 to 11, so the payload begins at offset 12.
            p[4] = 7;
            p[5] = 0x10;
            // The 33-bit clock fills bytes 6 to 9 with its top 32 bits and puts its lowest bit in
            // the top bit of byte 10.
            p[6] = (byte)(clock >> 25); p[7] = (byte)(clock >> 17); p[8] = (byte)(clock >> 9); p[9] = (byte)(clock >> 1);
            p[10] = (byte)(((clock & 1) << 7) | 0x7E); p[11] = 0;
            int o = 12;
            byte[] pes = { 0, 0, 1, 0xE0, 0, 0, 0x80, 0x80, 5,
                (byte)(0x21 | ((clock >> 29) & 0x0E)), (byte)(clock >> 22), (byte)(0x01 | ((clock >> 14) & 0xFE)), (byte)(clock >> 7), (byte)(0x01 | ((clock << 1) & 0xFE)) };
            pes.CopyTo(p, o);
            o += pes.Length;
            if (aspectCode != 0)
            {
                // The aspect code fills the upper four bits of byte 7 of the header. With chroma 0
                // only the 11 header bytes are copied; otherwise the extension carrying chroma
                // shifted one bit left is added, 21 bytes in all.
                byte[] sequence = { 0, 0, 1, 0xB3, 0x2D, 0x02, 0x40, (byte)((aspectCode << 4) | 3), 0xFF, 0xFF, 0xE0, 0, 0, 0, 0,
                    0, 0, 1, 0xB5, 0x14, (byte)(0x80 | (chroma << 1)) };
                sequence.Take(chroma == 0 ? 11 : sequence.Length).ToArray().CopyTo(p, o);
            }
            return p;
        }

        private static byte[] Packet(int pid, bool unitStart, int counter)
        {
            var p = new byte[188];
            // Everything after the 4-byte header starts as 0xFF, so bytes the callers don't write
            // stay 0xFF.
            for (int i = 4; i < 188; i++) p[i] = 0xFF;
            p[0] = 0x47;
            // Byte 1 holds the unit start flag and the PID's high bits, and byte 2 holds its low
            // eight bits.
            p[1] = (byte)((unitStart ? 0x40 : 0) | (pid >> 8));
            p[2] = (byte)pid;
            return p;
        }
    }
}
