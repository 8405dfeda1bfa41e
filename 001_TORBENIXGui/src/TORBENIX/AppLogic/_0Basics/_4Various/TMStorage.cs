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
        /// Base path of a queued support request (without extension); the saved requests are kept
        /// beside it.
        /// </summary>
        public static string TorleraSupportFolderPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TORBENIX", "Support", "request");
    }
}
