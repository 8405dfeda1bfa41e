namespace TORBENIX.TS.AVFormats
{
    /// <summary>
    /// The TV formats: the aspect ratios of a screen or a display.
    /// </summary>
    public static class TVFormats
    {
        public enum AspectRatio { R_4_3, R_16_9 }
    }
}
