/*
 * Checks the error scan and the format scan, run through the program's runner, on recordings
 * edited byte by byte or written by TsFile. The error scan must stop at the track's EndByte and
 * report the video PID after a gap, and the cut that follows must keep the packets after the
 * damage. The format scan is checked against the main recording's format, with and without the
 * setting that makes a format change fail the scan.
 */
using System.IO;
using System.Linq;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.Function;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class ScanTests
    {
        [Fact]
        public void ErrorScanEndsAtTheEndByte()
        {
            using (var folder = new ProjectFolder())
            {
                string file = folder.Recording("film.ts");
                var data = File.ReadAllBytes(file).ToList();
                // Drops packet 30 whole, so every later packet stays aligned. The scan ends at
                // that packet's byte offset, 5640, before the gap.
                data.RemoveRange(188 * 30, 188);
                File.WriteAllBytes(file, data.ToArray());
                ProjectManager.New("P", Project.ProjectType.File);
                var track = ProjectManager.AddVideoTracks(file).Single();

                track.EndByte = 188 * 30;
                Assert.Equal("OK", Functions.Run(new FunctionErrorScan()));
                Assert.Empty(track.VideoMdtErrorPids);
            }
        }

        [Fact]
        public void AfterLostBytesTheScanReportsTheDamageAndTheCutKeepsThePacketsAfterIt()
        {
            using (var folder = new ProjectFolder())
            {
                string file = folder.Recording("film.ts");
                var original = File.ReadAllBytes(file);
                var data = original.ToList();
                // Removes 100 bytes starting 50 bytes into packet 30, leaving a short packet that
                // shifts all later packets out of line.
                data.RemoveRange(188 * 30 + 50, 100);
                File.WriteAllBytes(file, data.ToArray());
                ProjectManager.New("P", Project.ProjectType.File);
                var track = ProjectManager.AddVideoTracks(file).Single();

                Assert.Equal("OK", Functions.Run(new FunctionErrorScan()));
                Assert.Equal(new long[] { TsFile.VideoPid }, track.VideoMdtErrorPids);
                Assert.Equal("OK", Functions.Run(new FunctionCutTs(), null, folder.Output, "film", null));
                var output = File.ReadAllBytes(track.VideoFilename);
                // The output holds 51 packets: the first 30 unchanged, one at index 30 that is not
                // compared, then the original packets from 32 on.
                Assert.Equal(51 * 188, output.Length);
                Assert.Equal(original.Take(188 * 30), output.Take(188 * 30));
                Assert.Equal(original.Skip(188 * 32), output.Skip(188 * 31));
            }
        }

        [Fact]
        public void FormatScanMarksChangesAgainstTheMainRecording()
        {
            using (var folder = new ProjectFolder())
            {
                string file = Path.Combine(folder.Recordings, "film.ts");
                using (var stream = File.Create(file))
                {
                    TsFile.Write(stream, 2, 3, 50, 1);
                    // Writes two runs into one file that differ only in their third argument.
                    TsFile.Write(stream, 2, 2, 50, 1);
                }
                ProjectManager.New("P", Project.ProjectType.File);
                var track = ProjectManager.AddVideoTracks(file).Single();

                Assert.Equal("OK", Functions.Run(new FunctionFormatScan(), false));
                Assert.True(track.FormatIsFormatAllowed);
                Assert.Equal(ColorSpace.CS_1_0_3_TSD, track.FormatColorSpace);

                // a change is marked; it stops the scan only when the user wants changes not ignored
                track.StartByte = 188 * 52;
                var scan = new FunctionFormatScan();
                Assert.Equal("OK", Functions.Run(scan, false));
                Assert.Equal(TorbenixProcessStatus.Finished, scan.Status());
                Assert.False(track.FormatIsFormatAllowed);
                Assert.Equal(2, track.FormatMpegInfos.AspectRatio);
                Assert.Equal(3, track.FormatMainMpegAspectRatio);
                // The setting is reset in finally so later scans keep ignoring format changes.
                SettingsFunction.SaveValue(SettingsFunction.SaveTags.FORMAT_CHANCHEGDETECTIONNOTIGNORE, true);
                try
                {
                    scan = new FunctionFormatScan();
                    Assert.NotEqual("OK", Functions.Run(scan, false));
                    Assert.Equal(TorbenixProcessStatus.Failed, scan.Status());
                }
                finally { SettingsFunction.SaveValue(SettingsFunction.SaveTags.FORMAT_CHANCHEGDETECTIONNOTIGNORE, false); }

                string full = Path.Combine(folder.Recordings, "full.ts");
                TsFile.Write(full, 2, 3, 50, 3);
                var fullChroma = ProjectManager.AddVideoTracks(full).Single();
                // Adding a second track whose last argument differs makes this run, passed true,
                // fail, and the track's color space comes out as CS_OTHER.
                Assert.NotEqual("OK", Functions.Run(new FunctionFormatScan(), true));
                Assert.Equal(ColorSpace.CS_OTHER, fullChroma.FormatColorSpace);
                Assert.False(fullChroma.FormatIsFormatAllowed);
            }
        }
    }
}
