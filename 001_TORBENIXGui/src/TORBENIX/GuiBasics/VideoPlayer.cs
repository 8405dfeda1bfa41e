namespace TORBENIX.GuiBasics
{
    /// <summary>
    /// Hands a file on to the preview player of the recordings step, which is not in the build
    /// yet: until it is, the file to play is kept.
    /// </summary>
    public static class VideoPlayer
    {
        public static string Source { get; private set; }

        public static void Play(string file)
        {
            Source = file;
        }
    }
}
