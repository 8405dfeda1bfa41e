// Stands in for DirectShowLib's filter enumeration: the DirectShow filters registered on the
// machine that decode a media subtype. It lists the filters named in the setting
// "DirectShowFilters" of the program's configuration ("Name=H264,DolbyAC3;Other=HEVC"), none
// when the setting is absent.
using System;
using System.Collections.Generic;
using System.Configuration;

namespace DirectShowLib
{
    public static class MediaSubType
    {
        public const string HEVC = "HEVC";
        public const string H264 = "H264";
        public const string Mpeg2Video = "Mpeg2Video";
        public const string DolbyAC3 = "DolbyAC3";
        public const string MPEG1Audio = "MPEG1Audio";
        public const string AAC = "AAC";
    }

    public class DsDevice
    {
        public string Name { get; private set; }

        public static DsDevice[] GetDecodersOf(string mediaSubType)
        {
            List<DsDevice> found = new List<DsDevice>();
            string setting = ConfigurationManager.AppSettings["DirectShowFilters"] ?? "";
            foreach (string filter in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = filter.Split('=');
                if (parts.Length == 2 && Array.IndexOf(parts[1].Split(','), mediaSubType) >= 0)
                    found.Add(new DsDevice { Name = parts[0] });
            }
            return found.ToArray();
        }
    }
}
