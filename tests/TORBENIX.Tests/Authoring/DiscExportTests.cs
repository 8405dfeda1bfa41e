/*
 * Runs the export page's disc exports through DiskBurnerTests.Export, which starts the shared
 * DiskBurner and waits for its results, then checks the folders, ISO images and writer folders
 * that the exports leave. Writers come from two folder paths saved in
 * ProgramPreferences.DiscWriters and read back through DiskUtil.Writers. The selected writer is
 * the static DiskUtil.Writer, which each test sets before exporting. ISO contents are listed with
 * the external isoinfo tool. Static settings that a test changes, SplitLimit and the authoring
 * folder, are restored or deleted in finally blocks so later tests start from the same state.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using TORBENIX.Authoring;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.Function;
using TORBENIX.Player;
using TORBENIX.Projects;
using Xunit;
using ExportType = TORBENIX.Basics.Util.ExportType;

namespace TORBENIX.Tests.Authoring
{
    /// <summary>
    /// The disc exports of the export page, as its buttons start them: Blu-ray, DVD, rewritable discs.
    /// </summary>
    public class DiscExportTests
    {
        /// <summary>The writers of the setting: two folders.</summary>
        private static List<StandIns.DiscWriter.WriterInterface.WriterBase> Writers(ProjectFolder folder)
        {
            // The paths are saved before DiskUtil.Writers is read, so the list is built from these
            // two folders. The tests index it at 0 and 1, so it must hold both.
            var program = new ProgramPreferences();
            program.DiscWriters = Path.Combine(folder.Projects, "writerE") + ";" + Path.Combine(folder.Projects, "writerF");
            program.Save();
            return DiskUtil.Writers;
        }

        /// <summary>The files of the ISO image, as isoinfo lists them.</summary>
        private static string[] ListIso(string iso)
        {
            // -f lists every path and -R gives Rock Ridge names. The output is read to its end
            // before WaitForExit, so a full pipe cannot hold the process. Trim removes the '\r'
            // and spaces, so entries compare exactly with paths such as "/BDMV/STREAM/00000.m2ts".
            var process = Process.Start(new ProcessStartInfo("isoinfo", "-f -R -i \"" + iso + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string list = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return list.Split('\n').Select(l => l.Trim()).ToArray();
        }

        [Fact]
        public void BluRayIsCutIntoItsFolderStructureWithItsImageAndWritten()
        {
            using (var folder = new ProjectFolder())
            {
                // Leaves 42 of the 52 packets. Written as 192-byte m2ts packets, that is 42 * 192
                // = 8064 bytes, the length checked below.
                DiskBurnerTests.Project(folder);
                // With no writer, only the last result is checked; it must be the no-writer
                // message.
                DiskUtil.Writer = null;
                // Two settings form one export, as in the Dvd helper below. After both succeed,
                // the folder, the image and the writer's copy are all checked.
                var steps = new[] { new BDOnDiskExportSettings(false, false, false, false), new BDOnDiskExportSettings(true, true, true, false) };
                Assert.Equal("No disc writer is selected.", DiskBurnerTests.Export(new BackgroundTaskList(), steps).Last());

                DiskUtil.Writer = Writers(folder)[1];
                steps = new[] { new BDOnDiskExportSettings(false, false, false, false), new BDOnDiskExportSettings(true, true, true, false) };
                Assert.Equal(new[] { "Success: Blu-ray", "Success: Blu-ray" }, DiskBurnerTests.Export(new BackgroundTaskList(), steps));
                // P is the project's name; later exports of the same project go to P_2 and then
                // P_3, as the checks below show.
                Assert.Equal(new[] { "P" }, Directory.GetDirectories(folder.Output).Select(Path.GetFileName));
                Assert.Equal(42 * 192, new FileInfo(Path.Combine(folder.Output, "P", "BDMV", "STREAM", "00000.m2ts")).Length);
                Assert.True(Directory.Exists(Path.Combine(folder.Output, "P", "BDMV", "PLAYLIST")));
                Assert.Contains("/BDMV/STREAM/00000.m2ts", ListIso(Path.Combine(folder.Output, "P.iso")));
                Assert.Equal(42 * 192, new FileInfo(Path.Combine(DiskUtil.Writer.Letter, "BDMV", "STREAM", "00000.m2ts")).Length);

                long limit = Settings.SplitLimit;
                // 192 * 20 = 3840 bytes, less than half of the 8064-byte stream, so it is written
                // in several files. Only their summed length is checked. The static limit is
                // restored in finally so other tests keep the default.
                Settings.SplitLimit = 192 * 20;
                try { DiskBurnerTests.Export(new BackgroundTaskList(), new BDOnDiskExportSettings(false, false, false, false), new BDOnDiskExportSettings(false, false, true, false)); }
                finally { Settings.SplitLimit = limit; }
                Assert.Equal(42 * 192, Directory.GetFiles(Path.Combine(folder.Output, "P_2", "BDMV", "STREAM")).Sum(f => new FileInfo(f).Length));

                // the authoring folder on another file system (tmpfs) than the output folder
                var program = new ProgramPreferences();
                // The folder is named after the output folder's parent and lies outside the
                // ProjectFolder, so finally deletes it. The result must still arrive whole in P_3.
                program.AuthoringFolder = "/dev/shm/" + Path.GetFileName(Path.GetDirectoryName(folder.Output));
                program.Save();
                try { Assert.Equal("Success: Blu-ray", DiskBurnerTests.Export(new BackgroundTaskList(), new BDOnDiskExportSettings(false, false, false, false), new BDOnDiskExportSettings(false, false, true, false)).Last()); }
                finally { Directory.Delete(program.AuthoringFolder, true); }
                Assert.Equal(42 * 192, new FileInfo(Path.Combine(folder.Output, "P_3", "BDMV", "STREAM", "00000.m2ts")).Length);
            }
        }

        /// <summary>
        /// The task list carries the menu picture and menu video tasks. Only the second step gets
        /// the iso and write flags; both steps share noMenus, the size and the recode profile. All
        /// result lines are returned, so callers can count them or read the last.
        /// </summary>
        private static List<string> Dvd(bool iso, bool write, bool noMenus, int size, RecodeProfileSetting recode)
        {
            return DiskBurnerTests.Export(new BackgroundTaskList(new ProTools.MenuPictures(), new ProTools.MenuVideos()),
                new DvdOnDiskExportSettings(false, false, false, noMenus, size, recode, false, ExportType.SdDisk),
                new DvdOnDiskExportSettings(iso, write, true, noMenus, size, recode, true, ExportType.SdDisk));
        }

        /// <summary>A PAL recording of the seconds that ffmpeg makes, the recording of the new project P.</summary>
        private static string Recording(ProjectFolder folder, int seconds)
        {
            string path = Path.Combine(folder.Recordings, "show.ts");
            // {0} sets the duration of both the test picture and the sine tone. The 720x576 frame
            // at 25 fps is PAL. MPEG-2 at a fixed 12 Mbit/s gives about 18 MB for the 12 seconds
            // used below, in an MPEG-TS file.
            Ffmpeg.Run(string.Format("-f lavfi -i testsrc=duration={0}:size=720x576:rate=25 -f lavfi -i sine=duration={0}:sample_rate=48000 -c:v mpeg2video -b:v 12M -minrate 12M -maxrate 12M -bufsize 2M -c:a mp2 -f mpegts \"{1}\"", seconds, path));
            // The new project P takes the recording, so its export goes to a folder named P.
            ProjectManager.New("P", TORBENIX.Projects.Project.ProjectType.File);
            ProjectManager.AddVideoTracks(path);
            return path;
        }

        [Fact]
        public void DvdIsAuthoredWithItsMenusOrWithoutAndTitlesTooLargeForTheSizeFail()
        {
            using (var folder = new ProjectFolder())
            {
                Recording(folder, 12);
                Assert.True(ProjectManager.Current.ProjectMenu.AddMenuRecord());
                // twelve chapters in the title, more buttons than a column holds, and one after its end, whose button starts the title: dvdauthor fails on a chapter that the title lacks
                ProjectManager.Current.VideoTracks[0].Chapters.AddRange(Enumerable.Range(0, 12).Select(s => new Chapter(s, s + 1)).Concat(new[] { new Chapter(13, 14) }));
                // Builds the chapter menu whose buttons the next line renames.
                Assert.True(ProjectManager.Current.ProjectMenu.AddMenuChapters());
                // names of 30 characters stay inside their buttons: the black between the columns (356-363) and right of them stays black
                ProjectManager.Current.ProjectMenu.Menus[1].Buttons.ForEach(b => b.Text = "Tatort: Der Fall Holdt, Teil 1");
                string menus = Path.Combine(folder.Projects, "menus");
                DvdAuthoring.DrawMenus(ProjectManager.Current, menus);
                using (var picture = new System.Drawing.Bitmap(Path.Combine(menus, "menu02.png")))
                    Assert.All(Enumerable.Range(356, 8).Concat(Enumerable.Range(640, 80)), x => Assert.All(Enumerable.Range(0, 576), y => Assert.Equal(System.Drawing.Color.Black.ToArgb(), picture.GetPixel(x, y).ToArgb())));
                DiskUtil.Writer = Writers(folder)[0];

                // With image and writing on, menus kept, the first compress size and no recode,
                // four result lines must start with "Success".
                Assert.Equal(4, Dvd(true, true, false, DiskUtil.CompressSizesMb[0], null).Count(r => r.StartsWith("Success")));
                string videoTs = Path.Combine(folder.Output, "P", "VIDEO_TS");
                Assert.True(File.Exists(Path.Combine(videoTs, "VIDEO_TS.IFO")));
                Assert.True(File.Exists(Path.Combine(videoTs, "VTS_01_0.VOB")));
                // 12 seconds at 12 Mbit/s is about 18 MB, well above the 1 MiB bound.
                Assert.True(new FileInfo(Path.Combine(videoTs, "VTS_01_1.VOB")).Length > 1024 * 1024);
                Assert.Contains("/VIDEO_TS/VTS_01_1.VOB", ListIso(Path.Combine(folder.Output, "P.iso")));
                Assert.True(File.Exists(Path.Combine(DiskUtil.Writer.Letter, "VIDEO_TS", "VTS_01_0.VOB")));

                // No image, no writing, no menus and size 0, recoded with the second built-in
                // profile. The result goes to P_2, with no VTS_01_0.VOB and no P_2.iso.
                Assert.Equal("Success: DVD", Dvd(false, false, true, 0, SettingsManagerRecode.BuiltIn[1]).Last());
                videoTs = Path.Combine(folder.Output, "P_2", "VIDEO_TS");
                Assert.False(File.Exists(Path.Combine(videoTs, "VTS_01_0.VOB")));
                Assert.True(File.Exists(Path.Combine(videoTs, "VTS_01_1.VOB")));
                Assert.False(File.Exists(Path.Combine(folder.Output, "P_2.iso")));

                // A size of 1 is too small for the title, so the last line is a message starting
                // with FunctionCompressDvd. The next line shows that no P_3 folder is left behind.
                Assert.StartsWith("FunctionCompressDvd", Dvd(false, false, true, 1, null).Last());
                Assert.Equal(new[] { "P", "P_2" }, Directory.GetDirectories(folder.Output).Select(Path.GetFileName).OrderBy(n => n));
            }
        }

        [Fact]
        public void RewritableDiscIsWrittenFromAFolderOrAnImageAndErased()
        {
            using (var folder = new ProjectFolder())
            {
                string writer = Writers(folder)[1].Letter;
                // The source is the "disc" folder, which holds DATA/a.txt, so the writer must get
                // the DATA folder itself.
                string source = Directory.CreateDirectory(Path.Combine(folder.Recordings, "disc", "DATA")).Parent.FullName;
                File.WriteAllText(Path.Combine(source, "DATA", "a.txt"), "a");
                Assert.Equal("No disc writer is selected.", DiskBurnerTests.Export(new BackgroundTaskList(), new RewriteExportSettings(source, null, false, false, false)).Single());

                // Written from a folder: the file arrives under DATA with its text unchanged.
                DiskBurnerTests.Export(new BackgroundTaskList(), new RewriteExportSettings(source, writer, false, false, false));
                Assert.Equal("a", File.ReadAllText(Path.Combine(writer, "DATA", "a.txt")));

                string image = Directory.CreateDirectory(Path.Combine(folder.Recordings, "image")).FullName;
                File.WriteAllText(Path.Combine(image, "b.txt"), "b");
                string iso = Path.Combine(folder.Recordings, "image.iso");
                DiskUtil.MakeIso(image, iso, false);
                // Two steps with a Burn task write the image; three lines must start with
                // "Success".
                Assert.Equal(3, DiskBurnerTests.Export(new BackgroundTaskList(new Burn()), new RewriteExportSettings(iso, writer, false, false, true),
                    new RewriteExportSettings(iso, writer, true, false, true)).Count(r => r.StartsWith("Success")));
                // Only b.txt remains, so writing the image replaced the DATA folder written
                // before.
                Assert.Equal(new[] { "b.txt" }, Directory.GetFileSystemEntries(writer).Select(Path.GetFileName));

                // With its fourth argument true, the run leaves the writer empty.
                DiskBurnerTests.Export(new BackgroundTaskList(), new RewriteExportSettings(source, writer, false, true, false));
                Assert.Empty(Directory.GetFileSystemEntries(writer));
                DiskBurnerTests.Export(new BackgroundTaskList(), new RewriteExportSettings(source, writer, false, false, false));
                // The six-argument form from the image also erases, after the folder was written
                // again.
                DiskBurnerTests.Export(new BackgroundTaskList(), new RewriteExportSettings(iso, writer, false, true, false, true));
                Assert.Empty(Directory.GetFileSystemEntries(writer));
            }
        }
    }
}
