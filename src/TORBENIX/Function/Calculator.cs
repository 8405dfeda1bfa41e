using System.IO;
using System.Linq;

namespace TORBENIX.Function
{
    public static class Calculator
    {
        /// <summary>
        /// The bytes of the files in the folder and its subfolders.
        /// </summary>
        public static long GetDirectorySize(DirectoryInfo directory)
        {
            return directory.GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
        }
    }
}

namespace TORBENIX
{
    public static class CalculateBitrateToSize
    {
        /// <summary>
        /// The bytes that the data rate (bit/s) gives in the time (microseconds).
        /// </summary>
        public static long GetSize(long bitsPerSecond, double microseconds)
        {
            return (long)(bitsPerSecond / 8.0 * microseconds / 1000000);
        }
    }
}
