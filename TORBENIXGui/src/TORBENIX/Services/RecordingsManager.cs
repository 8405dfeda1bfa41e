using TORBENIX.AppLogic;

namespace TORBENIX.Services
{
    /// <summary>
    /// The recordings that the program makes of live TV belong to the larger program; this one
    /// records none, so no error scan runs in the online mode of a recording.
    /// </summary>
    public class RecordingsManager
    {
        /// <summary>
        /// Whether the running scan went back to the online mode of the recording it scans.
        /// </summary>
        public static bool TryToRevertOnlineScanMode()
        {
            return false;
        }

        /// <summary>
        /// The metadata of the project's recordings changed: the project is changed since it was
        /// last saved.
        /// </summary>
        public void recordingsMetadataUpdated()
        {
            UndoController.Dirty = true;
        }
    }

    /// <summary>
    /// The program's recordings manager.
    /// </summary>
    public static class RecordingServiceProvider
    {
        public static readonly RecordingsManager recManager = new RecordingsManager();
    }
}
