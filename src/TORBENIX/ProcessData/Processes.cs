namespace TORBENIX.ProcessData
{
    /// <summary>
    /// The steps of a recording's analysis, by their place in AnalyseInformation.ProcessCheck.
    /// </summary>
    public enum Processes
    {
        Demux,
        ErrorScan
    }

    public static class Constants
    {
        public const int ProcessesArrayLen = 2;

        /// <summary>
        /// The interval of the GUI's timers, in milliseconds.
        /// </summary>
        public const int uiTimerInterval = 50;
    }
}
