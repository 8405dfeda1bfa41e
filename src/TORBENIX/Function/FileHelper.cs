using System.Collections.Generic;

namespace TORBENIX.Function
{
    public static class FileHelper
    {
        /// <summary>
        /// The extensions of the files that the export writes (TORBENIX.Conversion.FileEx).
        /// </summary>
        public static List<string> MuxExtensions = new List<string> { ".ts", ".m2ts", ".m2v", ".mpg", ".mp4" };
    }
}
