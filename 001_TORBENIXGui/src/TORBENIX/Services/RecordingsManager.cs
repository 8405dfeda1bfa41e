namespace TORBENIX.Services
{
    /// <summary>
    /// The recordings that the program makes of live TV belong to the larger program; this one
    /// records none, so no error scan runs in the online mode of a recording.
    /// </summary>
    public static class RecordingsManager
    {
        /// <summary>
        /// Whether the running scan went back to the online mode of the recording it scans.
        /// </summary>
        public static bool TryToRevertOnlineScanMode()
        {
            return false;
        }
    }
}
