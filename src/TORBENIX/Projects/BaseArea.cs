using System;
using System.Windows;
using System.Xml.Serialization;
using TORBENIX.Basics;
using TORBENIX.Editor;

namespace TORBENIX.Projects
{
    /// <summary>
    /// A marked part of a recording (a cut, a chapter or an error).
    /// </summary>
    [Serializable]
    public class BaseArea : ICloneable
    {
        [XmlAttribute]
        public string Name { get; set; }
        public Rect Rectangle { get; set; }
        public Timestamp BeginTimestamp { get; set; }
        public Timestamp EndTimestamp { get; set; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// A chapter of a recording, from LowerLimit to UpperLimit in seconds.
    /// </summary>
    [Serializable]
    public class Chapter : BaseArea
    {
        public Chapter() { }

        public Chapter(double lowerLimit, double upperLimit)
        {
            LowerLimit = lowerLimit;
            UpperLimit = upperLimit;
        }

        public double LowerLimit { get; set; }
        public double UpperLimit { get; set; }

        /// <summary>
        /// The chapter's category, and its name as the categories list shows it.
        /// </summary>
        public string Category { get; set; }
        public string CategoryName { get; set; }
    }

    /// <summary>
    /// An area of a recording, Begin to End in bytes, with the part that is cut out of it
    /// (cutted start to cutted end; the whole area unless set).
    /// </summary>
    [Serializable]
    public class CutArea : BaseArea
    {
        public CutArea() { }

        /// <summary>
        /// The frames from beginFrame up to endFrame (not with it), taken from the file at position.
        /// </summary>
        public CutArea(VideoFrameIndexer indexer, long position, long beginFrame, long endFrame)
        {
            Position = position;
            Begin = indexer.GetFramePosition(beginFrame);
            End = indexer.GetFramePosition(endFrame);
        }

        public long Position { get; set; }
        public long Begin { get; set; }
        public long End { get; set; }
        public long CuttedStart { get; set; } = -1;
        public long CuttedEnd { get; set; } = -1;
        public string VideoFilename { get; set; }

        public long GetCuttedStart()
        {
            return CuttedStart < 0 ? Begin : CuttedStart;
        }

        public long GetCuttedEnd()
        {
            return CuttedEnd < 0 ? End : CuttedEnd;
        }
    }
}
