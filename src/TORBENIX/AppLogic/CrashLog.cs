using System;
using System.IO;

namespace TORBENIX.AppLogic
{
    /// <summary>
    /// Writes exceptions that the program goes on after into its crash log.
    /// </summary>
    public static class CrashLog
    {
        public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TORBENIX", "crash.log");

        public static void HandleException(Exception e)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.AppendAllText(FilePath, DateTime.Now + " " + e + Environment.NewLine);
            }
            catch (IOException) { }
        }
    }
}
