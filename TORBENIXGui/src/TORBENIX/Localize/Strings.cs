namespace TORBENIX.Localize
{
    public static class Strings
    {
        /// <summary>
        /// The part of the resource names of the program's embedded files between "TORBENIX." and
        /// the file's name (see the EmbeddedResource items of the project).
        /// </summary>
        public const string InsertedIntoClassPath = "Gui._2Recordings.";
    }
}
