using System;

namespace TORBENIX.Projects
{
    /// <summary>
    /// A frame of the recording: its number and the byte where it starts.
    /// </summary>
    public class IndexerPos : ICloneable
    {
        public long Frame { get; set; }
        public long Byte { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// The player's current frame (Instance.Current).
    /// </summary>
    public class FramePosition
    {
        public static readonly FramePosition Instance = new FramePosition();

        public IndexerPos Current { get; set; }
    }
}
