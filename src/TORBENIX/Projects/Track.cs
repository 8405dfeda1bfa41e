using System;
using System.Collections.Generic;

namespace TORBENIX.Projects
{
    /// <summary>
    /// One stream of a recording, or a whole recording (VideoTrack).
    /// </summary>
    [Serializable]
    public class Track : ICloneable
    {
        public string Description { get; set; }
        public string Filename { get; set; }
        public long FileSize { get; set; }

        /// <summary>
        /// The stream's PID in the transport stream.
        /// </summary>
        public int Position { get; set; }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    [Serializable]
    public struct SampleRate
    {
        public int Hertz { get; set; }
    }

    public enum TrackType
    {
        Audio,
        Music
    }

    [Serializable]
    public class AudioTrack : Track, IComparable
    {
        /// <summary>
        /// Whether it plays, and whether it is a music track rather than a recording's sound.
        /// </summary>
        public bool Active { get; set; }
        public TrackType TrackType { get; set; }

        public int Channels { get; set; }
        public string ChannelMode { get; set; }
        public int SamplingRate { get; set; }
        public SampleRate SampleRate { get; set; }
        public int SampleBits { get; set; }
        public int Bitrate { get; set; }

        public virtual int CompareTo(object obj)
        {
            return Position.CompareTo(((AudioTrack)obj).Position);
        }
    }

    [Serializable]
    public class OtherTrack : Track
    {
        public long PID { get; set; }
    }

    /// <summary>
    /// The audio and other streams of a recording.
    /// </summary>
    [Serializable]
    public class TrackList
    {
        public List<AudioTrack> AudioTracks { get; set; } = new List<AudioTrack>();
        public OtherTrackList OtherTracks { get; set; } = new OtherTrackList();
    }
}
