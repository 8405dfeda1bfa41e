/*
 * Sends each line to the debug output first, then to LogFile.WriteLineVerbose.
 */
using System.Diagnostics;

namespace TORBENIX.Conversion
{
    public static class DebugEx
    {
        public static void WriteLine(string line)
        {
            Debug.WriteLine(line);
            TORBENIX.Basics.LogFile.WriteLineVerbose(line);
        }
    }
}
