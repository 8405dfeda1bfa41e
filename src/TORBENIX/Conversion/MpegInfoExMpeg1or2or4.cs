using System;
using System.IO;
using TORBENIX.Projects;
using TORBENIX.TS;

namespace TORBENIX.Conversion
{
    public enum ColorSpace
    {
        CS_2_0_1_TSD,
        CS_1_0_3_TSD,
        CS_0_5_3_TSD,
        CS_3_0_1_TSD,
        CS_OTHER
    }

    /// <summary>
    /// A file whose reading the functions keep open until the track is unlocked.
    /// </summary>
    public class FileInfoEx
    {
        private FileStream stream;

        public FileInfoEx(string filename)
        {
            FileLongName = Path.GetFullPath(filename);
            stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public string FileLongName { get; private set; }

        public void Close()
        {
            if (stream != null)
                stream.Dispose();
            stream = null;
        }
    }

    /// <summary>
    /// The values of an MPEG-1, -2 or -4 video header: aspect ratio code and frame rate from the
    /// sequence header, colour space from its extension (the chroma format: 1.0 for 4:2:0,
    /// 2.0 for 4:2:2, 3.0 for 4:4:4; 0.5 for MPEG-1, which has none).
    /// </summary>
    [Serializable]
    public class MpegInfoExMpeg1or2or4
    {
        private static readonly double[] frameRates = { 0, 24000 / 1001.0, 24, 25, 30000 / 1001.0, 30, 50, 60000 / 1001.0, 60 };

        public int AspectRatio { get; private set; }
        public double FrameRate { get; private set; }
        public double ColorSpace { get; private set; }

        /// <summary>
        /// Reads the header of the track's file from its start byte plus offset; endOffset
        /// bytes before its end byte end the search.
        /// </summary>
        public void ReadMpegParams(VideoTrack track, long offset, long endOffset)
        {
            ReadMpegParams(track.VideoFilename, track.StartByte + offset, track.EndByte - endOffset);
        }

        public void ReadMpegParams(string file, long from, long to = long.MaxValue)
        {
            var data = new MemoryStream();
            using (var reader = new TSreader(file, from, to))
                while (data.Length < 1024 * 1024 && reader.Next())
                    data.Write(reader.Packet, reader.PayloadStart, TSreader.PacketSize - reader.PayloadStart);
            byte[] b = data.ToArray();
            ColorSpace = 0.5;
            for (int i = 0; i + 11 < b.Length; i++)
            {
                if (b[i] != 0 || b[i + 1] != 0 || b[i + 2] != 1)
                    continue;
                if (b[i + 3] == 0xB3 && AspectRatio == 0)
                {
                    AspectRatio = b[i + 7] >> 4;
                    int code = b[i + 7] & 0x0F;
                    FrameRate = code < frameRates.Length ? frameRates[code] : 0;
                }
                else if (b[i + 3] == 0xB5 && AspectRatio != 0 && (b[i + 4] >> 4) == 1)
                {
                    ColorSpace = (b[i + 5] >> 1) & 3;
                    break;
                }
            }
        }
    }
}
