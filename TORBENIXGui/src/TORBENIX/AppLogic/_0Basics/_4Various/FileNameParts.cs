namespace TORBENIX.AppLogic._0Basics._4Various
{
    public static class FileNameParts
    {
        /// <summary>
        /// Separates a file name from its extension.
        /// </summary>
        public const string FileExtSep = ".";
    }
}
