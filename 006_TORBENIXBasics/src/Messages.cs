namespace TORBENIX.Basics
{
    using System;
    using System.IO;

    /// <summary>
    /// The program's log.
    /// </summary>
    public static class Messages
    {
        public static readonly Logger logger = new Logger();
    }

    public class Logger
    {
        /// <summary>
        /// The log file; by default TORBENIX.log in the user's local application data.
        /// </summary>
        public static string LogFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TORBENIX", "TORBENIX.log");

        private readonly object lockFile = new object();

        public static Logger Instance
        {
            get { return Messages.logger; }
        }

        public void Debug(string message)
        {
            Write("DEBUG", message);
        }

        /// <summary>
        /// A debug line of the program's steps; debugOnly tells that it is meant for debugging alone.
        /// </summary>
        public static void dbgLog(string message, bool debugOnly)
        {
            Instance.Debug(message);
        }

        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Error(string message)
        {
            Write("ERROR", message);
        }

        private void Write(string level, string message)
        {
            lock (lockFile)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + message + Environment.NewLine);
            }
        }
    }
}
