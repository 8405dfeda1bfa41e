namespace TORBENIX.Basics
{
    /// <summary>
    /// Where a background function reports its progress; UserCancel is set by the user.
    /// </summary>
    public interface IProgress
    {
        double DetailProgress { get; set; }
        double Progress { get; set; }
        double ExportRate { get; set; }
        bool UserCancel { get; set; }

        /// <summary>
        /// Shows a link to the folder the output was written to.
        /// </summary>
        void UpdateLinkToFolder(string folder);
    }
}
