namespace TORBENIX.Function
{
    /// <summary>
    /// Texts of the program's messages.
    /// </summary>
    public static class Text
    {
        /// <summary>
        /// Title and text of the warning when a project command finds no project selected.
        /// </summary>
        public const string NO_PROJECT_SELECTED = "No project selected";
    }
}
