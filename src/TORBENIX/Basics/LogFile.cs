using System;
using System.IO;

namespace TORBENIX.Basics
{
    /// <summary>
    /// The program's log file of verbose lines, written when Verbose is on; it is kept beside the
    /// log (Logger.LogFile), where the support request collects the logs. What the running
    /// functions report comes here, and is shown in the log (Log) whether Verbose is on or not.
    /// </summary>
    public static class LogFile
    {
        public static string FilePath = Path.Combine(Path.GetDirectoryName(Logger.LogFile), "TORBENIXVerbose.log");
        public static bool Verbose = true;
        private static readonly object fileLock = new object();

        public static void WriteLineVerbose(string line)
        {
            Log.Show(LogMessageType.Taskmessage, line);
            if (!Verbose)
                return;
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                using (var writer = new StreamWriter(new FileStream(FilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)))
                    writer.WriteLine(DateTime.Now.ToString("s") + " " + line);
            }
        }
    }
}
