using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORBENIX.AppLogic;
using TORBENIX.Projects;
using TORBENIX.TS;

namespace TORBENIX.Conversion
{
    /// <summary>
    /// Cuts recordings: it reads the packets of each track's recording from its start byte to its
    /// end byte, leaves out those in its cut areas and writes the rest in the track's export
    /// format. A track whose splitter is selected is split into parts of at most SplitMax bytes,
    /// on whole packets.
    /// </summary>
    public class CutBase
    {
        private readonly HashSet<VideoTrack> split = new HashSet<VideoTrack>();

        /// <summary>
        /// The tracks given, else the selected recordings of the current project (all of them when
        /// none is selected), in a list of its own: the functions write what they find and make
        /// into the tracks.
        /// </summary>
        public CutBase(VideoTrackList tracks = null)
        {
            VideoTrackList source = tracks ?? Context.SelectedRecordings
                ?? (ProjectManager.Current != null ? ProjectManager.Current.VideoTracks : new VideoTrackList());
            VideoTracks = new VideoTrackList(source);
        }

        public VideoTrackList VideoTracks { get; private set; }

        public void SplitterSelect(VideoTrack track)
        {
            split.Add(track);
        }

        public bool Run()
        {
            foreach (var track in VideoTracks)
            {
                string source = track.FileSegments[track.Index];
                // A file that a function named for this run, else one of its own: never an earlier export.
                string target = track.VideoFilename != source && !File.Exists(track.VideoFilename) ? track.VideoFilename
                    : FileEx.GetOutputFilename(track, Settings.OutputFolder, null, null, null, "_cut");
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                var format = track.ExportFormat;
                if (format.HasFlag(ExportFormats.MPEG_PS) || format.HasFlag(ExportFormats.MP4))
                {
                    string ts = Path.ChangeExtension(target, ".cut.ts");
                    track.ExportFormat = format & ~(ExportFormats.MPEG_PS | ExportFormats.MP4);
                    var parts = WritePackets(track, source, ts, false);
                    track.ExportFormat = format;
                    if (format.HasFlag(ExportFormats.MP4))
                        new MuxMp4_FFmpeg(parts, target, null, 1, 1);
                    else
                        new MuxMpeg_FFmpeg(parts, target, null, 1, 1);
                    parts.ForEach(File.Delete);
                    track.OutputFiles = SplitFile(target, split.Contains(track) ? track.SplitMax : 0);
                }
                else if (format.HasFlag(ExportFormats.DEMUX))
                    track.OutputFiles = Demux(track, source, target);
                else
                    track.OutputFiles = WritePackets(track, source, target, format.HasFlag(ExportFormats.M2TS));
                track.VideoFilename = track.OutputFiles[0];
            }
            return SchedulerTicket.WaitIfPaused();
        }

        private bool IsCut(VideoTrack track, long position)
        {
            return track.CutAreas.Any(a => position >= a.GetCuttedStart() && position < a.GetCuttedEnd());
        }

        private List<string> WritePackets(VideoTrack track, string source, string target, bool m2ts)
        {
            int size = TSreader.PacketSize + (m2ts ? 4 : 0);
            long max = split.Contains(track) && track.SplitMax > 0 ? track.SplitMax / size * size : long.MaxValue;
            var files = new List<string>();
            Stream output = null;
            long clock = 0;
            try
            {
                using (var reader = new TSreader(source, track.StartByte, track.EndByte))
                    while (reader.Next() && SchedulerTicket.WaitIfPaused())
                    {
                        var p = reader.Packet;
                        if (reader.Pcr >= 0)
                            clock = reader.Pcr;
                        if (IsCut(track, reader.Position))
                            continue;
                        if (output == null || output.Length + size > max)
                        {
                            if (output != null)
                                output.Dispose();
                            files.Add(FileEx.GetOutputFilename(track, Path.GetDirectoryName(target), Path.GetFileNameWithoutExtension(target), files.Count + 1, Path.GetExtension(target), null));
                            output = File.Create(files.Last());
                        }
                        if (m2ts)
                        {
                            long stamp = clock & 0x3FFFFFFF;
                            output.Write(new[] { (byte)(stamp >> 24), (byte)(stamp >> 16), (byte)(stamp >> 8), (byte)stamp }, 0, 4);
                        }
                        output.Write(p, 0, TSreader.PacketSize);
                    }
            }
            finally
            {
                if (output != null)
                    output.Dispose();
            }
            if (files.Count == 0)
                File.Create(target).Dispose();
            return files.Count == 0 ? new List<string> { target } : files;
        }

        /// <summary>
        /// Writes the payload of each PES stream without its PES headers: the video to the
        /// target, each other stream beside it, named by its PID; each file with the extension of
        /// its stream's format.
        /// </summary>
        private List<string> Demux(VideoTrack track, string source, string target)
        {
            var outputs = new Dictionary<int, Stream>();
            var files = new List<string>();
            try
            {
                using (var reader = new TSreader(source, track.StartByte, track.EndByte))
                    while (reader.Next() && SchedulerTicket.WaitIfPaused())
                    {
                        if (IsCut(track, reader.Position))
                            continue;
                        var p = reader.Packet;
                        int start = reader.PayloadStart;
                        Stream output;
                        if (reader.UnitStart && start + 9 < TSreader.PacketSize && p[start] == 0 && p[start + 1] == 0 && p[start + 2] == 1)
                        {
                            int streamId = p[start + 3];
                            if (!outputs.TryGetValue(reader.Pid, out output))
                            {
                                bool video = (streamId & 0xF0) == 0xE0;
                                // the stream's first bytes: an MPEG-2 start code (else H.264), an ADTS header (AAC)
                                int es = Math.Min(start + 9 + p[start + 8], TSreader.PacketSize - 5), code = p[es + (p[es + 2] == 1 ? 3 : 4)];
                                string extension = video ? (code == 0 || code >= 0xB0 ? Path.GetExtension(target) : ".h264")
                                    : (streamId & 0xE0) != 0xC0 ? ".ac3" : p[es] == 0xFF && (p[es + 1] & 0xF6) == 0xF0 ? ".aac" : ".mp2";
                                string file = video ? Path.ChangeExtension(target, extension) : Path.Combine(Path.GetDirectoryName(target),
                                    Path.GetFileNameWithoutExtension(target) + "_" + reader.Pid + extension);
                                outputs[reader.Pid] = output = File.Create(file);
                                if (video) files.Insert(0, file); else files.Add(file);
                            }
                            start += 9 + p[start + 8];
                        }
                        else if (!outputs.TryGetValue(reader.Pid, out output))
                            continue;
                        if (start < TSreader.PacketSize)
                            output.Write(p, start, TSreader.PacketSize - start);
                    }
            }
            finally
            {
                foreach (var output in outputs.Values)
                    output.Dispose();
            }
            return files;
        }

        /// <summary>
        /// Splits a file into parts of at most max bytes (none when 0): the first keeps its name.
        /// </summary>
        private static List<string> SplitFile(string file, long max)
        {
            var files = new List<string> { file };
            long length = new FileInfo(file).Length;
            if (max <= 0 || length <= max)
                return files;
            string temp = file + ".part";
            File.Move(file, temp);
            var buffer = new byte[1024 * 1024];
            using (var input = File.OpenRead(temp))
                for (int part = 1; input.Position < length; part++)
                {
                    string name = part == 1 ? file : Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + "_" + part + Path.GetExtension(file));
                    if (part > 1) files.Add(name);
                    using (var output = File.Create(name))
                        for (long left = max; left > 0; )
                        {
                            int read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
                            if (read <= 0) break;
                            output.Write(buffer, 0, read);
                            left -= read;
                        }
                }
            File.Delete(temp);
            return files;
        }
    }
}
