/*
 * Declares project settings as attributes of a configuration section, each property reading and
 * writing its attribute through the ConfigurationSection indexer and casting the result to its
 * declared type.
 */
namespace TORBENIX.Basics
{
    using System.Configuration;

    [global::System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    internal class ProjectsSection : ConfigurationSection
    {
        [ConfigurationProperty("AddEditedLabel", DefaultValue=true)]
        public bool AddEditedLabel { get { return (bool)this["AddEditedLabel"]; } set { this["AddEditedLabel"] = value; } }
        [ConfigurationProperty("AutoSave", DefaultValue=true)]
        public bool AutoSave { get { return (bool)this["AutoSave"]; } set { this["AutoSave"] = value; } }
        /// <summary>
        /// BaseFolder and LastProject declare no DefaultValue, so for these string properties the
        /// framework supplies an empty string, and an unset folder or project reads as empty rather
        /// than null.
        /// </summary>
        [ConfigurationProperty("BaseFolder")]
        public string BaseFolder { get { return (string)this["BaseFolder"]; } set { this["BaseFolder"] = value; } }
        [ConfigurationProperty("EnableProjectMode", DefaultValue=true)]
        public bool EnableProjectMode { get { return (bool)this["EnableProjectMode"]; } set { this["EnableProjectMode"] = value; } }
        [ConfigurationProperty("LastProjectFailed", DefaultValue=true)]
        public bool LastProjectFailed { get { return (bool)this["LastProjectFailed"]; } set { this["LastProjectFailed"] = value; } }
        [ConfigurationProperty("LastProject")]
        public string LastProject { get { return (string)this["LastProject"]; } set { this["LastProject"] = value; } }
        /// <summary>
        /// The section accepts any string for ListOrder, and NameUp is only what is reported when
        /// the attribute is absent.
        /// </summary>
        [ConfigurationProperty("ListOrder", DefaultValue="NameUp")]
        public string ListOrder { get { return (string)this["ListOrder"]; } set { this["ListOrder"] = value; } }
        /// <summary>
        /// OpenLastProject is the only flag defaulting to false, and the other four default to
        /// true, LastProjectFailed included.
        /// </summary>
        [ConfigurationProperty("OpenLastProject", DefaultValue=false)]
        public bool OpenLastProject { get { return (bool)this["OpenLastProject"]; } set { this["OpenLastProject"] = value; } }
    }
}
