using System;
using System.IO;

namespace TORBENIX.Basics
{
    /// <summary>
    /// The program's flags, each kept in a file of its own named by its id, beside the log: a
    /// set flag holds "True", a cleared one is empty.
    /// </summary>
    public static class WriteProperty
    {
        public const string ShutdownAfterEncodingId = "ShutdownAfterEncoding";

        public static string Folder = Path.GetDirectoryName(Logger.LogFile);

        public static void TrueBool(string id)
        {
            Write(id, bool.TrueString);
        }

        public static void TruncateFile(string id)
        {
            Write(id, string.Empty);
        }

        private static void Write(string id, string value)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, id), value);
        }
    }
}
