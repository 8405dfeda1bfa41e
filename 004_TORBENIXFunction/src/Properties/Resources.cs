namespace TORBENIX.Function.Properties
{
    /// <summary>
    /// The function part's string table.
    /// </summary>
    internal static class Resources
    {
    }
}
