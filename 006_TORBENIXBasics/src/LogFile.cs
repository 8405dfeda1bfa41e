using System;
using System.IO;

namespace TORBENIX.Basics
{
    /// <summary>
    /// The program's log file; verbose lines are written when Verbose is on.
    /// </summary>
    public static class LogFile
    {
        public static string FilePath = Path.Combine(Path.GetTempPath(), "TORBENIX.log");
        public static bool Verbose = true;
        private static readonly object fileLock = new object();

        public static void WriteLineVerbose(string line)
        {
            if (!Verbose)
                return;
            lock (fileLock)
                using (var writer = new StreamWriter(new FileStream(FilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)))
                    writer.WriteLine(DateTime.Now.ToString("s") + " " + line);
        }
    }
}
