using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace TORBENIX.Function
{
    /// <summary>
    /// Represents all Informations about Recode Profiles
    /// </summary>
    public class SaveRecodeProfile
    {
        /// <summary>
        /// Static cache shared by all callers; thisLock guards it.
        /// </summary>
        private static RecodeProfileSettingList _list = null;
        private static Object thisLock = new Object();

        private static string _filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TORBENIX", "RecodeProfiles.xml");

        /// <summary>
        /// The XML file of the profiles; setting it drops the cache.
        /// </summary>
        public static string FilePath
        {
            get { lock (thisLock) { return _filePath; } }
            set { lock (thisLock) { _filePath = value; _list = null; } }
        }

        /// <summary>
        /// The saved profiles, read from the file the first time (none when there is no file).
        /// </summary>
        public static List<RecodeProfileSetting> Load()
        {
            lock (thisLock)
            {
                if (_list == null)
                    _list = File.Exists(_filePath) ? XmlFile.Read<RecodeProfileSettingList>(_filePath) : new RecodeProfileSettingList();
                if (_list.List == null)
                    _list.List = new List<RecodeProfileSetting>();
                return _list.List;
            }
        }

        public static void Save(List<RecodeProfileSetting> list)
        {
            lock (thisLock)
            {
                _list = new RecodeProfileSettingList { List = list };
                XmlFile.Write(_filePath, _list);
            }
        }
    }

    /// <summary>
    /// Reads and writes an object as an XML file.
    /// </summary>
    internal static class XmlFile
    {
        public static T Read<T>(string path)
        {
            using (var stream = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public static void Write<T>(string path, T value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(T)).Serialize(stream, value);
        }
    }
}
