namespace TORBENIX.TS
{
    public static class TSParser
    {
        /// <summary>
        /// Set while the format check of a recording also demuxes its streams.
        /// </summary>
        public static bool DemuxOnFormatCheck;
    }
}
