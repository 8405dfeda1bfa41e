/*
 * Maps a licence block of a configuration file onto typed properties, each reading and writing the
 * attribute of the same name through the ConfigurationSection indexer and casting the stored
 * object back to its declared type. The section holds no logic, so values set here reach the file
 * only when the owning Configuration is saved.
 */
namespace TORBENIX.Basics
{
    using System;
    using System.Configuration;

    [global::System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    internal class LicenceSection : ConfigurationSection
    {
        /// <summary>
        /// The uint entries, HintDatetime and TesterId declare no DefaultValue, so for these value
        /// types the framework falls back to the type's default: an absent attribute reads as 0 or
        /// as DateTime's default, and the unboxing cast does not fail.
        /// </summary>
        [ConfigurationProperty("CustomerId")]
        public uint CustomerId { get { return (uint)this["CustomerId"]; } set { this["CustomerId"] = value; } }
        [ConfigurationProperty("CustomerIdDisc")]
        public uint CustomerIdDisc { get { return (uint)this["CustomerIdDisc"]; } set { this["CustomerIdDisc"] = value; } }
        [ConfigurationProperty("CustomerIdRecode")]
        public uint CustomerIdRecode { get { return (uint)this["CustomerIdRecode"]; } set { this["CustomerIdRecode"] = value; } }
        /// <summary>
        /// A present HintDatetime is parsed by the framework's DateTime converter, and text it
        /// cannot parse raises a configuration error when the section is read.
        /// </summary>
        [ConfigurationProperty("HintDatetime")]
        public DateTime HintDatetime { get { return (DateTime)this["HintDatetime"]; } set { this["HintDatetime"] = value; } }
        /// <summary>
        /// Every string entry declares an empty default, so a missing attribute yields an empty
        /// string rather than null.
        /// </summary>
        [ConfigurationProperty("LicenceKey", DefaultValue="")]
        public string LicenceKey { get { return (string)this["LicenceKey"]; } set { this["LicenceKey"] = value; } }
        [ConfigurationProperty("LicenceName", DefaultValue="")]
        public string LicenceName { get { return (string)this["LicenceName"]; } set { this["LicenceName"] = value; } }
        [ConfigurationProperty("PassCode", DefaultValue="")]
        public string PassCode { get { return (string)this["PassCode"]; } set { this["PassCode"] = value; } }
        [ConfigurationProperty("Password", DefaultValue="")]
        public string Password { get { return (string)this["Password"]; } set { this["Password"] = value; } }
        [ConfigurationProperty("PasswordDisc", DefaultValue="")]
        public string PasswordDisc { get { return (string)this["PasswordDisc"]; } set { this["PasswordDisc"] = value; } }
        [ConfigurationProperty("PasswordRecode", DefaultValue="")]
        public string PasswordRecode { get { return (string)this["PasswordRecode"]; } set { this["PasswordRecode"] = value; } }
        [ConfigurationProperty("TesterId")]
        public int TesterId { get { return (int)this["TesterId"]; } set { this["TesterId"] = value; } }
    }
}
