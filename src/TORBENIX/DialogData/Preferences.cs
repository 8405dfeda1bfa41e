namespace TORBENIX.DialogData
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.IO;

    /// <summary>
    /// Base of the program's preference classes: each keeps its sections in the group "TORBENIX"
    /// of the program's configuration file.
    /// </summary>
    public class Preferences
    {
        public const string MainSectionGroupName = "TORBENIX";

        /// <summary>
        /// The configuration file; by default the one beside the program.
        /// </summary>
        public static string ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

        private readonly Configuration configuration;
        protected readonly SectionGroup mainSectionGroup;

        public Preferences()
        {
            var map = new ExeConfigurationFileMap { ExeConfigFilename = ConfigurationFile };
            configuration = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            var group = configuration.GetSectionGroup(MainSectionGroupName);
            if (group == null)
            {
                group = new ConfigurationSectionGroup();
                configuration.SectionGroups.Add(MainSectionGroupName, group);
            }
            mainSectionGroup = new SectionGroup(group);
        }

        /// <summary>
        /// Writes this instance's own sections into the file as it is now, which keeps what
        /// other instances saved in the meantime.
        /// </summary>
        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigurationFile)));
            var now = new Preferences();
            foreach (string name in mainSectionGroup.Sections.Own)
            {
                now.mainSectionGroup.Sections.Add(name, (ConfigurationSection)Activator.CreateInstance(mainSectionGroup.Sections[name].GetType()));
                foreach (PropertyInformation property in mainSectionGroup.Sections[name].ElementInformation.Properties)
                    now.mainSectionGroup.Sections[name].ElementInformation.Properties[property.Name].Value = property.Value;
            }
            now.configuration.Save(ConfigurationSaveMode.Modified);
        }

        /// <summary>
        /// The group of sections; a section already stored in the file is kept as it was read.
        /// </summary>
        protected class SectionGroup
        {
            public SectionGroup(ConfigurationSectionGroup group) { Sections = new SectionCollection(group); }

            public SectionCollection Sections { get; private set; }
        }

        protected class SectionCollection
        {
            private readonly ConfigurationSectionGroup group;

            public SectionCollection(ConfigurationSectionGroup group) { this.group = group; }

            public ConfigurationSection this[string name] { get { return group.Sections[name]; } }

            /// <summary>The names of the sections added here: the preferences' own, which Save writes.</summary>
            public readonly List<string> Own = new List<string>();

            public void Add(string name, ConfigurationSection section)
            {
                Own.Add(name);
                if (group.Sections[name] == null)
                    group.Sections.Add(name, section);
            }
        }
    }
}
