using System.Collections.Generic;
using System.IO;
using TORBENIX.Conversion;
using TORBENIX.Projects;
using TORBENIX.TS;

namespace TORBENIX.Editor
{
    /// <summary>
    /// A recording together with the areas of it that a cut list joins.
    /// </summary>
    public class CutListTrack : VideoTrack
    {
        public CutListTrack(string name, VideoTrack track)
        {
            Description = name;
            FileSegments = (string[])track.FileSegments.Clone();
            Index = track.Index;
            StartByte = track.StartByte;
            EndByte = track.EndByte;
            ExportFormat = track.ExportFormat;
            DeviceType = track.DeviceType;
            Source = track.VideoFilename;
        }

        /// <summary>
        /// The file the areas are taken from.
        /// </summary>
        public string Source { get; private set; }

        public DeviceHandling DeviceHandling { get; private set; }

        public List<CutArea> CutList { get; set; } = new List<CutArea>();

        public void DeviceHandlingSet(DeviceHandling handling)
        {
            DeviceHandling = handling;
        }
    }

    /// <summary>
    /// Joins the areas of its tracks, in their order, into one file: the file named by the first
    /// area.
    /// </summary>
    public class CutList
    {
        private readonly List<CutListTrack> tracks = new List<CutListTrack>();

        /// <summary>
        /// True when the areas' times count from the start of the new file.
        /// </summary>
        public bool RelativeTime { get; set; }

        public void TrackAdd(CutListTrack track)
        {
            tracks.Add(track);
        }

        public string Build()
        {
            string target = tracks[0].CutList[0].VideoFilename;
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            var buffer = new byte[TSreader.PacketSize * 1024];
            using (var output = File.Create(target))
                foreach (var track in tracks)
                    using (var input = File.OpenRead(track.Source))
                        foreach (var area in track.CutList)
                        {
                            input.Position = area.Begin;
                            for (long left = area.End - area.Begin; left > 0; )
                            {
                                int read = input.Read(buffer, 0, (int)System.Math.Min(buffer.Length, left));
                                if (read <= 0)
                                    break;
                                output.Write(buffer, 0, read);
                                left -= read;
                            }
                        }
            return target;
        }
    }
}
