namespace TORBENIX.Basics
{
    public static class Paths
    {
        /// <summary>
        /// The program's folder, with a trailing separator (Settings.AppPath).
        /// </summary>
        public static string AssemblyDirectory
        {
            get { return TORBENIX.Conversion.Settings.AppPath; }
        }
    }
}
