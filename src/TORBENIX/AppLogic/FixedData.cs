using System.Collections.Generic;
using TORBENIX.Projects;

namespace TORBENIX.AppLogic
{
    /// <summary>
    /// Fixed values of the program.
    /// </summary>
    public static class FixedData
    {
        public const string SupportRequestProjectTimeStampFormat = "SupportRequest_{0:yyyyMMdd_HHmmss}";

        /// <summary>
        /// False: only folders that hold a project are listed, and backup folders are removed.
        /// </summary>
        public const bool AllowBackupFolders = false;

        public const bool AutoBackuping = true;

        /// <summary>
        /// The project types the program knows; of these it lists the file projects.
        /// </summary>
        public static readonly Dictionary<Project.ProjectType, string> ProjectTypeMap = new Dictionary<Project.ProjectType, string>
        {
            { Project.ProjectType.All, "All" },
            { Project.ProjectType.File, "File" },
            { Project.ProjectType.Disc, "Disc" }
        };
    }
}
