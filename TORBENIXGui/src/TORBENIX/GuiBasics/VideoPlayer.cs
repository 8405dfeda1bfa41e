using TORBENIX.AppLogic;

namespace TORBENIX.GuiBasics
{
    /// <summary>
    /// Hands a file on to the preview player of the recordings step.
    /// </summary>
    public static class VideoPlayer
    {
        public static void Play(string file)
        {
            Current.Main.VideoPreviewer.MediaPlayer.Play(file);
        }
    }
}
