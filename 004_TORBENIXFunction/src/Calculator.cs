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
