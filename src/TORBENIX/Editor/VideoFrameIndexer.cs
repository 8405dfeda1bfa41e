using System.Collections.Generic;
using TORBENIX.Projects;
using TORBENIX.TS;

namespace TORBENIX.Editor
{
    /// <summary>
    /// The frames of a recording: the byte position of each video picture's packet (a packet
    /// that starts a video PES).
    /// </summary>
    public class VideoFrameIndexer
    {
        private readonly List<long> frames = new List<long>();
        private readonly long end;

        public VideoFrameIndexer(VideoTrack track)
        {
            end = track.EndByte;
            using (var reader = new TSreader(track.VideoFilename, track.StartByte, end))
                while (reader.Next())
                {
                    int p = reader.PayloadStart;
                    if (reader.UnitStart && p + 3 < TSreader.PacketSize && reader.Packet[p] == 0 && reader.Packet[p + 1] == 0
                        && reader.Packet[p + 2] == 1 && (reader.Packet[p + 3] & 0xF0) == 0xE0)
                        frames.Add(reader.Position);
                }
        }

        /// <summary>
        /// The frame that holds the byte.
        /// </summary>
        public long GetFrame(long position)
        {
            int index = frames.BinarySearch(position);
            return index >= 0 ? index : System.Math.Max(0, ~index - 1);
        }

        /// <summary>
        /// Where the frame starts; the end of the recording past the last frame.
        /// </summary>
        public long GetFramePosition(long frame)
        {
            if (frame < 0)
                return frames.Count > 0 ? frames[0] : 0;
            return frame < frames.Count ? frames[(int)frame] : end;
        }
    }
}
