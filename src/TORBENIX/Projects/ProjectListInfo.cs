namespace TORBENIX.Projects
{
    /// <summary>
    /// What the project list shows of a saved project.
    /// </summary>
    public class ProjectListInfo
    {
        public string FullName { get; set; }
        public Project.ProjectType Type { get; set; }
        public string DisplayName { get; set; }
        public string CreationTime { get; set; }
        public string Size { get; set; }
    }
}
