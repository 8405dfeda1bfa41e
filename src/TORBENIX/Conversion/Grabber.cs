using System.Collections.Generic;
using System.IO;
using TORBENIX.Player;
using TORBENIX.Projects;

namespace TORBENIX.Conversion
{
    /// <summary>
    /// Demuxes a file into the streams of a recording source. It was built on a DirectShow
    /// graph, which is not here: ffmpeg brings the file into a transport stream (stream copy) in
    /// the temp folder, and the cut's demux (CutBase) writes its streams into the output folder.
    /// The graph (mGraphBuilder) holds the temporary files until GU.DsUtils.FreeAllFilters.
    /// </summary>
    public class Grabber
    {
        public List<string> mGraphBuilder = new List<string>();

        public RecordingSource demux(string file)
        {
            string ts = Path.Combine(Settings.WorkFolder(new TORBENIX.Basics.ProgramPreferences().TempFolder), Path.GetRandomFileName() + ".ts");
            mGraphBuilder.Add(ts);
            Ffmpeg.Run(string.Format("-i \"{0}\" -map 0 -c copy -f mpegts \"{1}\"", file, ts));
            Directory.CreateDirectory(Settings.OutputFolder);
            var track = new VideoTrack
            {
                FileSegments = new[] { ts },
                VideoFilename = Path.Combine(Settings.OutputFolder, Path.GetFileNameWithoutExtension(file) + ".m2v")
            };
            var cut = new CutBase();
            cut.VideoTracks.Clear();
            cut.VideoTracks.Add(track);
            track.ExportFormat = ExportFormats.DEMUX;
            cut.Run();
            return new RecordingSource { fileName = file, streams = track.OutputFiles };
        }
    }
}

namespace GU
{
    public static class DsUtils
    {
        public static void FreeAllFilters(List<string> graph)
        {
            graph.ForEach(File.Delete);
            graph.Clear();
        }
    }
}
