namespace TORBENIX.Projects
{
    /// <summary>
    /// The metadata of a recording made by merging others; its title is the file's name.
    /// </summary>
    public class VideoTrackMetadata
    {
        public string Title { get; set; }

        public static VideoTrackMetadata CreateNew(VideoTrack track)
        {
            return new VideoTrackMetadata { Title = track.FileNameWithoutExtension };
        }
    }

    /// <summary>
    /// The metadata of a recording split from a chapter of another.
    /// </summary>
    public class VideoChapterMetadata : VideoTrackMetadata
    {
        public static new VideoChapterMetadata CreateNew(VideoTrack track)
        {
            return new VideoChapterMetadata { Title = track.FileNameWithoutExtension };
        }
    }
}
