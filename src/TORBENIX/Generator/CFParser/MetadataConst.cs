using System.IO;

namespace TORBENIX.Generator.CFParser
{
    /// <summary>
    /// How the receiver names the chunks of a recording ("name#chunk#id#.ts") and its metadata file.
    /// </summary>
    public static class MetadataConst
    {
        public const string Separator = "#";
        public static readonly char[] SeparatorChars = { '#' };
        public const string MetadataExtension = ".xml";

        public static string MetadataFilename(string recording)
        {
            return Path.ChangeExtension(recording, MetadataExtension);
        }
    }
}
