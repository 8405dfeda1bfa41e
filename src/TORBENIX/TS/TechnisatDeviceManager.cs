using System;
using System.IO;
using System.Linq;

namespace TORBENIX.TS
{
    /// <summary>
    /// The Technisat devices kept on this computer: one folder each in SaveFolderPath.
    /// </summary>
    public static class TechnisatDeviceManager
    {
        /// <summary>
        /// The folder of the devices' folders, with a trailing separator.
        /// </summary>
        public static string SaveFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TORBENIX", "Technisat") + Path.DirectorySeparatorChar;

        public static string[] Devices()
        {
            return Directory.Exists(SaveFolderPath) ? Directory.GetDirectories(SaveFolderPath).Select(Path.GetFileName).OrderBy(d => d).ToArray() : new string[0];
        }
    }
}
