namespace TORBENIX.Conversion
{
    /// <summary>
    /// The program's settings that its parts read.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The program's folder, with a trailing separator; set at start by the main window.
        /// </summary>
        public static string AppPath { get; set; }

        /// <summary>
        /// Where the cuts are written: the output folder of the preferences, else one in the
        /// temp folder.
        /// </summary>
        public static string OutputFolder
        {
            get
            {
                string folder = new TORBENIX.Basics.ProgramPreferences().OutputFolder;
                return string.IsNullOrEmpty(folder) ? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TORBENIX") : folder;
            }
        }

        /// <summary>
        /// The folder that the preference (temp, authoring) names, made when missing; else the
        /// folder given, the temp folder when none is.
        /// </summary>
        public static string WorkFolder(string preference, string otherwise = null)
        {
            return string.IsNullOrEmpty(preference) ? otherwise ?? System.IO.Path.GetTempPath() : System.IO.Directory.CreateDirectory(preference).FullName;
        }

        /// <summary>
        /// Largest part of a cut TS or M2TS file, in bytes.
        /// </summary>
        public static long SplitLimit { get; set; } = 4L * 1024 * 1024 * 1024 - 1;

        /// <summary>
        /// Largest file a FAT32 medium takes, in bytes.
        /// </summary>
        public static long FatLimit { get; set; } = 4L * 1024 * 1024 * 1024 - 1;

        /// <summary>
        /// Split size chosen for FAT media, in bytes; 0 when none is chosen.
        /// </summary>
        public static long SplitFatLimit { get; set; }

        /// <summary>
        /// Priority of the background functions, 1 (low) to 4 (high).
        /// </summary>
        public static int CustomSchedulerPrio { get; set; } = 1;

        /// <summary>
        /// The address of the Technisat receiver that cuts are sent to over the network.
        /// </summary>
        public static string TechnisatReceiverAddress { get; set; }

        public static int TechnisatMaxAreaSizeInMb { get; set; } = 2048;
        public static int TechnisatMaxAreasPerTrack { get; set; } = 64;
    }
}
