using System;
using System.IO;

namespace TORBENIX.AppLogic._0Basics._4Various
{
    /// <summary>
    /// Places the program keeps its files in.
    /// </summary>
    public static class TMStorage
    {
        /// <summary>
        /// The program's key under HKEY_CURRENT_USER, which holds the licences the product
        /// manager stores.
        /// </summary>
        public static string ApplicationRegistryKey = @"Software\TORBENIX";

        /// <summary>
        /// Base path of a queued support request (without extension).
        /// </summary>
        public static string TorleraSupportFolderPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TORBENIX", "Support", "request"); }
        }
    }
}
