/*
 * Exposes project settings as public properties backed by an internal ProjectsSection. The
 * constructor registers that section under the name "Projects" in the section group inherited from
 * Preferences. Each property forwards to the property of the same name on that section, so
 * defaults and storage come from ProjectsSection.
 */
namespace TORBENIX.Basics
{
    using TORBENIX.DialogData;

    [global::System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class ProjectPreferences : Preferences
    {
        private ProjectsSection Section;

        public ProjectPreferences()
            : base()
        {
            // Registration must come before the lookup below. The `as` cast yields null if the
            // entry is not a ProjectsSection, and every property access would then throw.
            mainSectionGroup.Sections.Add("Projects", new ProjectsSection());
            Section = mainSectionGroup.Sections["Projects"] as ProjectsSection;
            Save();
        }

        /// <summary>
        /// No setter calls Save, so a value changed here is included only by a later Save call.
        /// </summary>
        public bool AddEditedLabel
        {
            get { return Section.AddEditedLabel; }
            set { Section.AddEditedLabel = value; }
        }

        public bool AutoSave
        {
            get { return Section.AutoSave; }
            set { Section.AutoSave = value; }
        }

        public string BaseFolder
        {
            get { return Section.BaseFolder; }
            set { Section.BaseFolder = value; }
        }

        public bool EnableProjectMode
        {
            get { return Section.EnableProjectMode; }
            set { Section.EnableProjectMode = value; }
        }

        public bool LastProjectFailed
        {
            get { return Section.LastProjectFailed; }
            set { Section.LastProjectFailed = value; }
        }

        public string LastProject
        {
            get { return Section.LastProject; }
            set { Section.LastProject = value; }
        }

        public string ListOrder
        {
            get { return Section.ListOrder; }
            set { Section.ListOrder = value; }
        }

        public bool OpenLastProject
        {
            get { return Section.OpenLastProject; }
            set { Section.OpenLastProject = value; }
        }
    }
}
