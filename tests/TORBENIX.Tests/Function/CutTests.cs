/*
 * Exercises the cut functions for each export format through the program's runner, using small
 * recordings in a ProjectFolder. Recording and Encoded each set up a fresh project with one track:
 * Recording uses a prepared file with a fixed cut, and Encoded uses an ffmpeg test clip. Kept
 * gives the bytes a cut should leave. Each test then checks the files written to the output
 * folder: M2TS records and their time codes, demuxed streams against ffmpeg's own copy, or
 * container signatures for MPEG-PS and MP4.
 */
using System.IO;
using System.Linq;
using TORBENIX.Conversion;
using TORBENIX.Function;
using TORBENIX.Player;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class CutTests
    {
        /// <summary>A recording of 52 packets with packets 10 to 19 cut out.</summary>
        internal static VideoTrack Recording(ProjectFolder folder, ExportFormats format)
        {
            ProjectManager.New("P", Project.ProjectType.File);
            var track = ProjectManager.AddVideoTracks(folder.Recording("film.ts")).Single();
            // At 188 bytes per packet this cuts bytes 1880 to 3760, leaving 42 of the 52 packets.
            track.CutAreas.Add(new CutArea { Begin = 188 * 10, End = 188 * 20 });
            track.ExportFormat = format;
            return track;
        }

        /// <summary>The bytes of the recording that its cut keeps.</summary>
        internal static byte[] Kept(VideoTrack track)
        {
            var source = File.ReadAllBytes(track.FileSegments[0]);
            // Keeps the first 10 packets, then everything from packet 20 on, so the cut area's End
            // is exclusive here.
            return source.Take(188 * 10).Concat(source.Skip(188 * 20)).ToArray();
        }

        [Fact]
        public void CutM2tsWritesEachPacketWithItsTimeCode()
        {
            using (var folder = new ProjectFolder())
            {
                var track = Recording(folder, ExportFormats.M2TS);
                Assert.Equal("OK", Functions.Run(new FunctionCutM2ts(), null, folder.Output, "film", null));

                var output = File.ReadAllBytes(Directory.GetFiles(folder.Output).Single());
                // Each kept 188-byte packet becomes a 192-byte record, so the file holds 42 × 192
                // = 8064 bytes.
                Assert.Equal(42 * 192, output.Length);
                var records = Enumerable.Range(0, 42).Select(i => output.Skip(i * 192).Take(192).ToArray()).ToList();
                Assert.Equal(Kept(track), records.SelectMany(r => r.Skip(4)));
                // The first four bytes of a record are read big-endian as its time code, and the
                // packet follows at offset 4.
                var stamps = records.Select(r => (long)r[0] << 24 | (long)r[1] << 16 | (long)r[2] << 8 | r[3]).ToList();
                Assert.Equal(stamps.OrderBy(s => s), stamps);
                // Non-decreasing stamps that end above zero rule out records whose time codes are
                // all zero.
                Assert.True(stamps.Last() > 0);
            }
        }

        /// <summary>A recording that ffmpeg makes: by default MPEG-2 video with MPEG audio.</summary>
        internal static string Encoded(ProjectFolder folder, string codecs = "-c:v mpeg2video -c:a mp2")
        {
            string path = Path.Combine(folder.Recordings, "show.ts");
            // Encodes two seconds of a 64×48, 25 fps test picture and a sine tone with the given
            // codecs into an MPEG transport stream.
            Ffmpeg.Run("-f lavfi -i testsrc=duration=2:size=64x48:rate=25 -f lavfi -i sine=duration=2 " + codecs + " -f mpegts \"" + path + "\"");
            ProjectManager.New("P", Project.ProjectType.File);
            ProjectManager.AddVideoTracks(path);
            return path;
        }

        [Fact]
        public void DemuxWritesTheVideoAndAudioElementaryStreams()
        {
            using (var folder = new ProjectFolder())
            {
                string source = Encoded(folder);
                ProjectManager.Current.VideoTracks[0].ExportFormat = ExportFormats.DEMUX;
                Assert.Equal("OK", Functions.Run(new FunctionCutDemux(), null, folder.Output, "show"));

                string reference = Path.Combine(folder.Recordings, "reference.m2v");
                // ffmpeg copies the video stream unchanged into a raw elementary stream, so the
                // demuxed file must match it byte for byte. The audio is only checked by its file
                // extension.
                Ffmpeg.Run("-i \"" + source + "\" -map 0:v -c copy -f mpeg2video \"" + reference + "\"");
                Assert.Equal(File.ReadAllBytes(reference), File.ReadAllBytes(Path.Combine(folder.Output, "show.m2v")));
                Assert.Single(Directory.GetFiles(folder.Output, "*.mp2"));
            }
        }

        [Fact]
        public void DemuxNamesEachStreamByItsFormat()
        {
            using (var folder = new ProjectFolder())
            {
                Encoded(folder, "-c:v libx264 -c:a aac");
                ProjectManager.Current.VideoTracks[0].ExportFormat = ExportFormats.DEMUX;
                Assert.Equal("OK", Functions.Run(new FunctionCutDemux(), null, folder.Output, "show"));

                // Expects exactly two files whose extensions follow the codecs, compared after an
                // ordinal sort.
                Assert.Equal(new[] { ".aac", ".h264" }, Directory.GetFiles(folder.Output).Select(Path.GetExtension).OrderBy(e => e));
            }
        }

        [Fact]
        public void MpegPsAndMp4AreMuxedByFfmpegAndMovedToTheOutputFolder()
        {
            using (var folder = new ProjectFolder())
            {
                Encoded(folder);
                ProjectManager.Current.VideoTracks[0].ExportFormat = ExportFormats.MPEG_PS;
                Assert.Equal("OK", Functions.Run(new FunctionCutMpegPs(), null, folder.Projects, "show"));
                var ps = File.ReadAllBytes(Path.Combine(folder.Projects, "show.mpg"));
                // 00 00 01 BA is the pack start code that an MPEG program stream begins with.
                Assert.Equal(new byte[] { 0, 0, 1, 0xBA }, ps.Take(4));

                ProjectManager.Current.VideoTracks[0].ExportFormat = ExportFormats.MP4;
                var progress = new MyProgress();
                Assert.Equal("OK", Functions.Run(new FunctionCutMp4(), progress, folder.Projects, "show"));
                var mp4 = File.ReadAllBytes(Path.Combine(folder.Projects, "show.mp4"));
                // An MP4 begins with a box whose type, held in bytes 4 to 7, is ftyp.
                Assert.Equal("ftyp", System.Text.Encoding.ASCII.GetString(mp4, 4, 4));
                Assert.Equal(folder.Projects, progress.LinkToFolder);
                // The MP4 run into the same folder must leave the earlier .mpg unchanged.
                Assert.Equal(ps, File.ReadAllBytes(Path.Combine(folder.Projects, "show.mpg")));
            }
        }
    }
}
