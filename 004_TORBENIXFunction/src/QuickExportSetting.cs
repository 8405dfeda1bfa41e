using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using TORBENIX.Projects;
using TORBENIX.Conversion;
using System.Runtime.CompilerServices;

namespace TORBENIX.Function
{
    /// <summary>
    /// Holds all QuickExportSettings
    /// </summary>
    public class QuickExportSettingList
    {
        /// <summary>
        /// The List
        /// </summary>
        public List<QuickExportSetting> List { get; set; }
    }

    /// <summary>
    /// Just Simple QuickExportSetting wich holds the Values
    /// of the Export Form
    /// </summary>
    public class QuickExportSetting
    {
        public string NameExport{ get; set; }
        public string NameDescription { get; set; }

        public string Type { get; set; }

        public int DeviceId { get; set; }

        public bool UseCompressSd { get; set; }

        public bool UseCompressHd { get; set; }

        public bool MpegPsAsMp4Only { get; set; }

        public bool UseTrueCover { get; set; }

        public long SplitSize { get; set; }

        public string Writer { get; set; }

        public bool WriteDisk { get; set; }

        public bool CreateIso { get; set; }

        /// <summary>
        /// Name of the recode profile to use; it matches RecodeProfileSetting.ProfileName.
        /// </summary>
        public string RecodeProf { get; set; }
    }

    /// <summary>
    /// Holds one static list for the process; thisLock guards access to it across threads.
    /// </summary>
    public class SaveQuickExport
    {
        private static QuickExportSettingList _list;
        private static Object thisLock = new Object();
    }
}
