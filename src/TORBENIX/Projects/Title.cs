namespace TORBENIX.Projects
{
    /// <summary>
    /// A title of the project's disc: one of its recordings.
    /// </summary>
    public class Title
    {
        public Title(VideoTrack recording)
        {
            Recording = recording;
        }

        public VideoTrack Recording { get; private set; }

        public Title Clone()
        {
            return (Title)MemberwiseClone();
        }
    }
}
