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
        /// The folder of the program's settings files.
        /// </summary>
        public static string TorleraProxyConfigPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TORBENIX"); }
        }

        /// <summary>
        /// The proxy file, named after its XML root (ProxyConfiguration).
        /// </summary>
        public const string TorleraProxyId = "ProxyConfiguration";
        public const string TorleraProxyFileName = TorleraProxyId;
        public const string TorleraProxyFileExt = "xml";

        public static string TorleraProxyConfigPathAndFileName
        {
            get { return TorleraProxyConfigPath + "/" + TorleraProxyFileName + FileNameParts.FileExtSep + TorleraProxyFileExt; }
        }

        /// <summary>
        /// "true" when the program was started to save the proxy for its sub-processes; no start
        /// sets it.
        /// </summary>
        public static string appArgReplaceInSubProcesses = "";

        /// <summary>
        /// Base path of a queued support request (without extension); the saved requests are kept
        /// beside it.
        /// </summary>
        public static string TorleraSupportFolderPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TORBENIX", "Support", "request");
    }
}
