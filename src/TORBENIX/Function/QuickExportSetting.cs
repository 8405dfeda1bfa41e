using System;
using System.Collections.Generic;
using System.IO;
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

        private static string _filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TORBENIX", "QuickExport.xml");

        /// <summary>
        /// The XML file of the settings; setting it drops the cache.
        /// </summary>
        public static string FilePath
        {
            get { lock (thisLock) { return _filePath; } }
            set { lock (thisLock) { _filePath = value; _list = null; } }
        }

        /// <summary>
        /// The saved settings, read from the file the first time (none when there is no file).
        /// </summary>
        public static List<QuickExportSetting> Load()
        {
            lock (thisLock)
            {
                if (_list == null)
                    _list = File.Exists(_filePath) ? XmlFile.Read<QuickExportSettingList>(_filePath) : new QuickExportSettingList();
                if (_list.List == null)
                    _list.List = new List<QuickExportSetting>();
                return _list.List;
            }
        }

        public static void Save(List<QuickExportSetting> list)
        {
            lock (thisLock)
            {
                _list = new QuickExportSettingList { List = list };
                XmlFile.Write(_filePath, _list);
            }
        }
    }
}
