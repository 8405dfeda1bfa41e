using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TORBENIX.Generator.CFParser;
using TORBENIX.Player;

namespace TORBENIX.Projects
{
    /// <summary>
    /// What is known of a recording: read from the metadata file that the receiver wrote beside
    /// it, else the video header read from the recording itself.
    /// </summary>
    [Serializable]
    public class RecordingMetadata
    {
        public RecordingMetadata() { }

        public RecordingMetadata(VideoTrack track)
        {
            string file = MetadataConst.MetadataFilename(track.FileSegments[track.Index]);
            if (File.Exists(file))
            {
                using (var stream = File.OpenRead(file))
                {
                    var read = (RecordingMetadata)new XmlSerializer(typeof(RecordingMetadata)).Deserialize(stream);
                    FileSegmentMetadataList = read.FileSegmentMetadataList;
                    DvdHeader = read.DvdHeader;
                    FileHeader = read.FileHeader;
                }
                LoadedFromSourceFile = true;
            }
            else
            {
                DvdHeader = new DvdHeader { AR_Str = new MediaInfo(track.FileSegments[track.Index]).AR_str };
            }
        }

        [XmlIgnore]
        public bool LoadedFromSourceFile { get; set; }

        public List<FileSegmentMetadata> FileSegmentMetadataList { get; set; } = new List<FileSegmentMetadata>();
        public DvdHeader DvdHeader { get; set; } = new DvdHeader();
        public FileHeader FileHeader { get; set; } = new FileHeader();

        /// <summary>
        /// What the metadata step gives the recording, or what an online source gave it.
        /// </summary>
        public MetadataInfo Info { get; set; } = new MetadataInfo();

        public static RecordingMetadata EmptyMetadata()
        {
            return new RecordingMetadata();
        }
    }

    /// <summary>
    /// A recording's title, description, age rating (FSK), episode and season, publish date,
    /// comment, rating (0 to 5 stars), genres, actors and directors. genre is the list the
    /// metadata step keeps; genres the one an online source gave.
    /// </summary>
    [Serializable]
    public class MetadataInfo
    {
        public string title;
        public string description;
        public int fSK;
        public string episode;
        public string season;
        public DateTime? published;
        public string comment;
        public int rating;
        public List<string> genre = new List<string>();
        public List<string> genres = new List<string>();
        public List<string> actors = new List<string>();
        public List<string> directors = new List<string>();
    }

    /// <summary>
    /// Size and duration of a recording up to the end of one of its segments; the duration in ticks.
    /// </summary>
    [Serializable]
    public class FileSegmentMetadata
    {
        [XmlAttribute]
        public long FileSizeTo { get; set; }
        [XmlAttribute]
        public long DurationTo { get; set; }
    }

    [Serializable]
    public class DvdHeader
    {
        [XmlAttribute]
        public string AR_Str { get; set; } = "";
    }

    /// <summary>
    /// The aspect ratio code and frame rate of the recording's video header.
    /// </summary>
    [Serializable]
    public class FileHeader
    {
        [XmlAttribute]
        public int DisplayAspectRatio { get; set; }
        [XmlAttribute]
        public int FrameRate { get; set; }
    }
}
