using System;
using System.IO;
using System.Linq;

namespace TORBENIX.Conversion
{
    /// <summary>
    /// Stand-in for the DVD compressor: requantising the video of a DVD folder is out of reach
    /// of every package served here, so this copies the folder when it fits the size and fails
    /// plainly when it does not.
    /// </summary>
    public class DvdCompressor
    {
        private readonly string source;
        private readonly string target;

        public DvdCompressor(DeviceHandling handling, string source, string target)
        {
            this.source = source;
            this.target = target;
        }

        /// <summary>
        /// False when the folder is larger than sizeMb megabytes.
        /// </summary>
        public bool CompressFolderTo(int sizeMb)
        {
            var files = Directory.GetFiles(source, "*", SearchOption.AllDirectories);
            if (files.Sum(f => new FileInfo(f).Length) > (long)sizeMb * 1024 * 1024)
                return false;
            foreach (var file in files)
            {
                string copy = Path.Combine(target, file.Substring(source.Length).TrimStart(Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
            return true;
        }
    }
}
