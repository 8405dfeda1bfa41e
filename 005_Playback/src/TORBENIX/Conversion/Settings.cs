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
    }
}
