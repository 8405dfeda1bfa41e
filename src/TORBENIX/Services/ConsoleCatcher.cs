using System;
using System.IO;
using System.Text;

namespace TORBENIX.Services
{
    /// <summary>
    /// Catches what the background functions write to the console into the log file while open.
    /// </summary>
    public static class ConsoleCatcher
    {
        private static TextWriter original;

        public static void Open()
        {
            if (original != null)
                return;
            original = Console.Out;
            Console.SetOut(TextWriter.Synchronized(new LogWriter()));
        }

        public static void Close()
        {
            if (original == null)
                return;
            var caught = Console.Out;
            Console.SetOut(original);
            original = null;
            caught.Dispose();
        }

        /// <summary>
        /// Hands each line on to the log file, which the program's other log lines are written to
        /// as well, so the file is not held open.
        /// </summary>
        private class LogWriter : TextWriter
        {
            private readonly StringBuilder line = new StringBuilder();

            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }

            public override void Write(char value)
            {
                if (value != '\n')
                {
                    line.Append(value);
                    return;
                }
                TORBENIX.Basics.LogFile.WriteLineVerbose(line.ToString().TrimEnd('\r'));
                line.Clear();
            }
        }
    }
}
