namespace TORBENIX.Basics
{
    /// <summary>
    /// The frame rates of the formats a project can take; the value is frames per second.
    /// </summary>
    public enum FramesPerSecond
    {
        FPS_PAL = 25,
        FPS_NTSC = 30
    }
}
