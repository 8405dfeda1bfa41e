/*
 * Declares the configuration section that ProgramPreferences adds to its section group as
 * "Program" and forwards each of its properties to. Each property here reads and writes the stored
 * value under the attribute of its own name. The DefaultValue in each attribute is what a read
 * returns when the stored configuration lacks that attribute, so a new configuration starts with
 * these values.
 */
namespace TORBENIX.Basics
{
    using System.Configuration;

    [global::System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    internal class ProgramSection : ConfigurationSection
    {
        /// <summary>
        /// Each getter casts the stored object straight to the property's type, so the attribute
        /// name must equal the indexer key and the default must be of that same type: empty text
        /// for strings, false for flags.
        /// </summary>
        [ConfigurationProperty("OutputFolder", DefaultValue="")]
        public string OutputFolder { get { return (string)this["OutputFolder"]; } set { this["OutputFolder"] = value; } }
        [ConfigurationProperty("TempFolder", DefaultValue="")]
        public string TempFolder { get { return (string)this["TempFolder"]; } set { this["TempFolder"] = value; } }
        [ConfigurationProperty("AuthoringFolder", DefaultValue="")]
        public string AuthoringFolder { get { return (string)this["AuthoringFolder"]; } set { this["AuthoringFolder"] = value; } }
        [ConfigurationProperty("TempAuthoringFolder", DefaultValue="")]
        public string TempAuthoringFolder { get { return (string)this["TempAuthoringFolder"]; } set { this["TempAuthoringFolder"] = value; } }
        [ConfigurationProperty("UpdateService", DefaultValue="")]
        public string UpdateService { get { return (string)this["UpdateService"]; } set { this["UpdateService"] = value; } }
        /// <summary>
        /// OrderService is the only text setting with a non-empty default, so a configuration
        /// without it still gives the product manager an address to ask.
        /// </summary>
        [ConfigurationProperty("OrderService", DefaultValue="http://svc.vendor-site.example/svc.aspx")]
        public string OrderService { get { return (string)this["OrderService"]; } set { this["OrderService"] = value; } }
        [ConfigurationProperty("TermsAccepted", DefaultValue=false)]
        public bool TermsAccepted { get { return (bool)this["TermsAccepted"]; } set { this["TermsAccepted"] = value; } }
        [ConfigurationProperty("SupportUpload", DefaultValue="")]
        public string SupportUpload { get { return (string)this["SupportUpload"]; } set { this["SupportUpload"] = value; } }
        /// <summary>
        /// The support request number starts at 0 and is kept as an int, matching the int cast in
        /// its getter.
        /// </summary>
        [ConfigurationProperty("SupportFileId", DefaultValue=0)]
        public int SupportFileId { get { return (int)this["SupportFileId"]; } set { this["SupportFileId"] = value; } }
        [ConfigurationProperty("CustomerFirstName", DefaultValue="")]
        public string CustomerFirstName { get { return (string)this["CustomerFirstName"]; } set { this["CustomerFirstName"] = value; } }
        [ConfigurationProperty("CustomerEmail", DefaultValue="")]
        public string CustomerEmail { get { return (string)this["CustomerEmail"]; } set { this["CustomerEmail"] = value; } }
        /// <summary>
        /// Both analysis flags default to false, so neither the scan after import nor the demux at
        /// the format check runs until the user turns them on.
        /// </summary>
        [ConfigurationProperty("AnalyseOnImport", DefaultValue=false)]
        public bool AnalyseOnImport { get { return (bool)this["AnalyseOnImport"]; } set { this["AnalyseOnImport"] = value; } }
        [ConfigurationProperty("AnalyseOnErrorDoDemux", DefaultValue=false)]
        public bool AnalyseOnErrorDoDemux { get { return (bool)this["AnalyseOnErrorDoDemux"]; } set { this["AnalyseOnErrorDoDemux"] = value; } }
        /// <summary>
        /// An empty default lists no media servers; a stored value holds addresses separated by
        /// ';'.
        /// </summary>
        [ConfigurationProperty("UpnpDevices", DefaultValue="")]
        public string UpnpDevices { get { return (string)this["UpnpDevices"]; } set { this["UpnpDevices"] = value; } }
        [ConfigurationProperty("MetadataService", DefaultValue="")]
        public string MetadataService { get { return (string)this["MetadataService"]; } set { this["MetadataService"] = value; } }
        /// <summary>
        /// The default is written 0.0 so that it is a double like the property; 0 leaves the column
        /// width to the list.
        /// </summary>
        [ConfigurationProperty("RecordingColumnWidth", DefaultValue=0.0)]
        public double RecordingColumnWidth { get { return (double)this["RecordingColumnWidth"]; } set { this["RecordingColumnWidth"] = value; } }
        /// <summary>
        /// Like UpnpDevices, an empty default lists no disc writers, and a stored value holds
        /// folders separated by ';'.
        /// </summary>
        [ConfigurationProperty("DiscWriters", DefaultValue="")]
        public string DiscWriters { get { return (string)this["DiscWriters"]; } set { this["DiscWriters"] = value; } }
    }
}
