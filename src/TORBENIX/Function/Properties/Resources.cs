namespace TORBENIX.Function.Properties
{
    /// <summary>
    /// The function part's string table.
    /// </summary>
    internal static class Resources
    {
        internal const string CheckingDeviceFolder = "Checking folder {0} of device {1}";
        internal const string CheckingFoldersIn = "Checking the folders in {0}";
    }
}
