using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using TORBENIX.Projects;

namespace TORBENIX.ConversionXmlToCue
{
    public static class HandlingRecXmlFiles
    {
        /// <summary>
        /// A merged recording gets one chapter (in seconds) per recording it was merged from, so
        /// that splitting it by its chapters gives them again; the cut areas of its parts do not
        /// carry over into the new file.
        /// </summary>
        public static void UpdateCutListAndChapters(VideoTrack track)
        {
            track.Chapters.Clear();
            track.CutAreas.Clear();
            double start = 0;
            foreach (VideoTrack part in track.MergedTracks)
            {
                double length = part.Duration.ToTimeSpan().TotalSeconds;
                track.Chapters.Add(new Chapter(start, start + length) { Name = part.MetaTitle });
                start += length;
            }
        }
    }

    public static class XmlParser
    {
        /// <summary>
        /// The stream formats of the recordings, by the names of their icons.
        /// </summary>
        public enum eFormat
        {
            [Description("MPEG2")] Mpeg2,
            [Description("H264")] H264,
            [Description("AC3")] Ac3,
            [Description("AAC")] Aac,
            [Description("MP2")] Mp2
        }
    }

    public static class EnumTools
    {
        /// <summary>
        /// The descriptions of the enum's values (their names where they have none), in order.
        /// </summary>
        public static List<string> GetDescriptions(Type type)
        {
            return type.GetFields(BindingFlags.Public | BindingFlags.Static)
                .Select(f => f.GetCustomAttributes(typeof(DescriptionAttribute), false).Cast<DescriptionAttribute>().Select(d => d.Description).FirstOrDefault() ?? f.Name)
                .ToList();
        }
    }
}
