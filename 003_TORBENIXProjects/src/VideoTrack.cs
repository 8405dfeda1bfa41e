using System;
using System.Collections.Generic;
using System.IO;
using TORBENIX.Basics;

namespace TORBENIX.Projects
{
    /// <summary>
    /// One recording of a project: its file segments (the chunks of a recording), the one in use
    /// (Index), and what was read from it.
    /// </summary>
    [Serializable]
    public class VideoTrack : Track
    {
        public string[] FileSegments { get; set; }
        public int Index { get; set; }
        public RecordingMetadata RecordingMetadata { get; set; }
        public DateTimeSpan Duration { get; set; }
        public string DvdHeaderAR { get; set; }
        public string FileHeaderAR { get; set; }
        public FramesPerSecond ProposedFormat { get; set; }
        public Format Format { get; set; }
        public OutputFormat Currentformat { get; set; }
        public bool IsChapter { get; set; }
        public List<Chapter> Chapters { get; set; } = new List<Chapter>();
        public TrackList Tracks { get; set; } = new TrackList();

        public string FileExtension
        {
            get { return Path.GetExtension(FileSegments[Index]); }
        }

        public string FileNameWithoutExtension
        {
            get { return Path.GetFileNameWithoutExtension(FileSegments[Index]); }
        }

        public override object Clone()
        {
            var track = (VideoTrack)MemberwiseClone();
            track.FileSegments = (string[])FileSegments.Clone();
            track.Chapters = new List<Chapter>(Chapters);
            return track;
        }
    }

    [Serializable]
    public class VideoTrackList : List<VideoTrack>
    {
        public VideoTrackList() { }

        public VideoTrackList(VideoTrack track)
        {
            Add(track);
        }

        public VideoTrackList(IEnumerable<VideoTrack> tracks) : base(tracks) { }

        public int AmountTotalRecordings
        {
            get { return Count; }
        }

        /// <summary>
        /// The size of the recordings in the given output format; both are written as they are.
        /// </summary>
        public long VideoSize(OutputFormat format)
        {
            long size = 0;
            foreach (var track in this)
                size += track.FileSize;
            return size;
        }

        public void Remove(VideoTrackList tracks)
        {
            RemoveAll(t => tracks.Contains(t));
        }
    }
}
