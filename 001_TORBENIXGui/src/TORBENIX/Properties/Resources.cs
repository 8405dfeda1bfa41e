using System.Globalization;

namespace TORBENIX.Properties
{
    /// <summary>
    /// The program's string table.
    /// </summary>
    internal static class Resources
    {
        internal const string PBox_deleteInvalid = "The project could not be opened. Do you want to delete it?";
        internal const string RecListRecMarkNone = "No recording selected.";
        internal const string StatusReadingMeta = "Reading the recordings' metadata...";
        internal const string MergeRecordings = "Merge recordings";
        internal const string MergeRecordingsDescription = "The selected recordings are joined into one new recording. Merge them?";

        /// <summary>
        /// The culture of the texts, which the program's threads take too.
        /// </summary>
        internal static CultureInfo Culture = CultureInfo.CurrentUICulture;
    }
}
