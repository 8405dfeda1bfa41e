using System;
using System.IO;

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
            Console.SetOut(TextWriter.Synchronized(new StreamWriter(new FileStream(TORBENIX.Basics.LogFile.FilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true }));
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
    }
}
