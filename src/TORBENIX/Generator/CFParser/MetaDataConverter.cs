using System;
using TORBENIX.Basics;
using TORBENIX.Projects;

namespace TORBENIX.Generator.CFParser
{
    /// <summary>
    /// Turns the values of a recording's metadata into the project's.
    /// </summary>
    public static class MetaDataConverter
    {
        public static DateTimeSpan TicksToDuration(long ticks)
        {
            return DateTimeSpan.FromTimeSpan(TimeSpan.FromTicks(ticks));
        }

        /// <summary>
        /// The MPEG aspect ratio code as text: 1 square pixels, 2 "4:3", 3 "16:9", 4 "2.21:1".
        /// </summary>
        public static string ToDisplayAspectRatio(int code)
        {
            switch (code)
            {
                case 1: return "1:1";
                case 2: return "4:3";
                case 3: return "16:9";
                case 4: return "2.21:1";
                default: return "";
            }
        }

        public static FramesPerSecond ToFramesPerSecond(int frameRate)
        {
            return FramesPerSecondHelper.Parse(frameRate);
        }
    }
}
