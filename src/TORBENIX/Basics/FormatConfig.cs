namespace TORBENIX.Basics
{
    /// <summary>
    /// The format proposed for new recordings.
    /// </summary>
    public class FormatConfig
    {
        public static readonly FormatConfig Instance = new FormatConfig();

        public FramesPerSecond ProposedFormat { get; set; } = FramesPerSecond.FPS_PAL;
    }
}
