namespace TORBENIX.Properties
{
    /// <summary>
    /// The program's string table.
    /// </summary>
    internal static class Resources
    {
        internal const string PBox_deleteInvalid = "The project could not be opened. Do you want to delete it?";
    }
}
