using System;
using System.IO;
using System.Linq;

namespace TORBENIX.Conversion
{
    /// <summary>
    /// The parts of a camcorder's recording: the files in its folder with the same extension
    /// whose names start with the same letters, from the given one on, in the order of their
    /// names. MergeTracks joins them into one file beside them.
    /// </summary>
    public class SplitterInputSony
    {
        private readonly string filename;

        public SplitterInputSony(int deviceType, DeviceHandling handling, string filename)
        {
            this.filename = filename;
        }

        public string[] Parts()
        {
            string prefix = new string(Path.GetFileName(filename).TakeWhile(char.IsLetter).ToArray());
            string ext = Path.GetExtension(filename);
            return Directory.GetFiles(Path.GetDirectoryName(Path.GetFullPath(filename)), prefix + "*" + ext)
                .Where(f => string.Compare(Path.GetFileName(f), Path.GetFileName(filename), StringComparison.OrdinalIgnoreCase) >= 0
                    && !Path.GetFileNameWithoutExtension(f).EndsWith("_merged"))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        /// <summary>
        /// The name of the joined file; null when there is nothing to join.
        /// </summary>
        public string MergeTracks()
        {
            var parts = Parts();
            if (parts.Length == 0)
                return null;
            string target = Path.Combine(Path.GetDirectoryName(parts[0]), Path.GetFileNameWithoutExtension(parts[0]) + "_merged" + Path.GetExtension(parts[0]));
            using (var output = File.Create(target))
                foreach (var part in parts)
                    using (var input = File.OpenRead(part))
                        input.CopyTo(output);
            return target;
        }
    }

    /// <summary>
    /// Reads the recordings of a Technisat receiver's disk; _checkArea is the size in MB of the
    /// areas it checks.
    /// </summary>
    public class SplitterInputTechnisatDmFiles
    {
        public static int _checkArea = 64;
    }
}
