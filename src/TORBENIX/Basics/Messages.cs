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

        private readonly object fileLock = new object();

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

        public static void dlogError(string message)
        {
            Instance.Error(message);
        }

        public static void dlogWarning(string message)
        {
            Instance.Write("WARNING", message);
        }

        internal void Write(string level, string message)
        {
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + message + Environment.NewLine);
            }
        }
    }

    public enum LogMessageType
    {
        Error,
        FatalError,
        GeneralError,
        Highlight,
        Data,
        Debug,
        Trace,
        Taskmessage,
        Hinweis
    }

    public class LogMessageEventArgs : EventArgs
    {
        public string longmessage;
        public LogMessageType messageType;
        public bool reverseHighlight;
        public bool indent;
    }

    /// <summary>
    /// The program's log with its messages as they come: the process page shows them.
    /// </summary>
    public static class Log
    {
        public static event EventHandler<LogMessageEventArgs> MessageWritten;

        /// <summary>
        /// Writes the message into the log file (Messages.logger) and shows it.
        /// </summary>
        public static void Write(LogMessageType type, string message)
        {
            Messages.logger.Write(type.ToString().ToUpperInvariant(), message);
            Show(type, message);
        }

        /// <summary>
        /// Shows a message that is written into a log file elsewhere, as what the running
        /// functions report (LogFile).
        /// </summary>
        internal static void Show(LogMessageType type, string message)
        {
            var handlers = MessageWritten;
            if (handlers != null)
                handlers(null, new LogMessageEventArgs { longmessage = message, messageType = type });
        }
    }
}
