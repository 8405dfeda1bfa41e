/*
 * Drives exports as the export page's start buttons do. Export starts the single
 * DiskBurner.Instance, waits up to 60 seconds on its Ticket and returns its result lines. Every
 * test shares that instance and the static settings, which is why tests must not run side by side.
 * Project builds a recording with a cut through CutTests and returns the bytes the cut keeps;
 * Files builds the M2tsExportSettings of a type with optional compress and split sizes. Tests
 * cover the empty project, splitting, the preference folders, the device and receiver targets,
 * saved quick exports, the progress monitor and stopping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using StandIns.Receiver;
using TORBENIX.AppLogic;
using TORBENIX.Authoring;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.Function;
using TORBENIX.Projects;
using TORBENIX.Tests.Function;
using Xunit;
using ExportType = TORBENIX.Basics.Util.ExportType;

namespace TORBENIX.Tests.Authoring
{
    /// <summary>
    /// The export page's exports, as its start buttons hand them to the export queue.
    /// </summary>
    public class DiskBurnerTests
    {
        /// <summary>Runs the export to its end; its results.</summary>
        public static List<string> Export(BackgroundTaskList tasks, params ExportSettings[] settings)
        {
            // A false Wait fails the test after 60 seconds. Result is read only after the wait, so
            // it holds the finished run's lines.
            DiskBurner.Instance.Start(tasks, settings);
            Assert.True(DiskBurner.Instance.Ticket.Wait(60000));
            return DiskBurner.Instance.Result;
        }

        /// <summary>A project holding a recording of 52 packets whose packets 10 to 19 are cut out.</summary>
        public static byte[] Project(ProjectFolder folder)
        {
            // Kept returns the 42 packets left after the cut, 42 * 188 = 7896 bytes as TS.
            return CutTests.Kept(CutTests.Recording(folder, ExportFormats.TS));
        }

        private static M2tsExportSettings Files(ExportType type, int compressSize = 0, long split = 0)
        {
            // compressSize and split default to 0; the tests below set them where a case needs
            // them.
            return new M2tsExportSettings(false, false, compressSize, AuthoringSmoothnessFactor.SmoothnessFactor, false, type, split);
        }

        [Fact]
        public void FileExportsWriteTheCutRecordingsOfTheOpenProjectSplitOrCompressed()
        {
            using (var folder = new ProjectFolder())
            {
                // With no project open, the export reports this single line and creates no output
                // folder.
                var result = Export(new BackgroundTaskList(), Files(ExportType.Ts));
                Assert.Equal("There is nothing to export: open a project with recordings first.", result.Single());
                Assert.False(Directory.Exists(folder.Output));

                var kept = Project(folder);
                // 188 * 20 + 100 = 3860 bytes. Parts end on packet boundaries, so they hold 20, 20
                // and 2 packets: 3760, 3760 and 376 bytes. Joined, they equal the kept bytes.
                Assert.Equal("Success: Export Ts", Export(new BackgroundTaskList(), Files(ExportType.Ts, 0, 188 * 20 + 100)).Single());
                var parts = Directory.GetFiles(folder.Output).OrderBy(f => f).ToArray();
                Assert.Equal(new[] { "film_cut.ts", "film_cut_2.ts", "film_cut_3.ts" }, parts.Select(Path.GetFileName));
                Assert.Equal(new long[] { 188 * 20, 188 * 20, 188 * 2 }, parts.Select(p => new FileInfo(p).Length));
                Assert.Equal(kept, parts.SelectMany(File.ReadAllBytes));

                Directory.Delete(folder.Output, true);
                Export(new BackgroundTaskList(), Files(ExportType.M2TS, 1));
                // Compress size 1 still writes all 42 packets as 192-byte m2ts packets, 8064
                // bytes. The next two checks show that the export leaves the track's file and
                // format in the project unchanged.
                Assert.Equal(42 * 192, new FileInfo(Path.Combine(folder.Output, "film_cut.m2ts")).Length);
                Assert.Equal(Path.Combine(folder.Recordings, "film.ts"), ProjectManager.Current.VideoTracks[0].VideoFilename);
                Assert.Equal(ExportFormats.TS, ProjectManager.Current.VideoTracks[0].ExportFormat);
            }
        }

        [Fact]
        public void ExportTakesTheOpenProjectsRecordingsNotTheLastImported()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("Krimi", TORBENIX.Projects.Project.ProjectType.File);
                ProjectManager.AddVideoTracks(folder.Recording("a.ts", 1));
                ProjectManager.Save();
                // Other's recording c.ts is never saved, and Krimi is loaded after it. The export
                // must take a.ts and b.ts from the open project, not c.ts, the file added last.
                ProjectManager.New("Other", TORBENIX.Projects.Project.ProjectType.File);
                ProjectManager.AddVideoTracks(folder.Recording("c.ts", 1));
                ProjectManager.Load("Krimi");
                Assert.Null(Context.SelectedRecordings);
                ProjectManager.AddVideoTracks(folder.Recording("b.ts", 1));
                Export(new BackgroundTaskList(), Files(ExportType.Ts));
                Assert.Equal(new[] { "a_cut.ts", "b_cut.ts" }, Directory.GetFiles(folder.Output).Select(Path.GetFileName).OrderBy(n => n));
            }
        }

        [Fact]
        public void TheExportWorksInTheFoldersOfThePreferences()
        {
            using (var folder = new ProjectFolder())
            {
                // Returns a file path, used again below as an authoring folder that is a file.
                string file = CutTests.Encoded(folder);
                var program = new ProgramPreferences();
                program.AuthoringFolder = Path.Combine(folder.Projects, "authoring");
                program.TempAuthoringFolder = Path.Combine(folder.Projects, "temp authoring");
                program.Save();

                Export(new BackgroundTaskList(), Files(ExportType.M2TS, 1));
                // The work folder lies under the authoring folder, and the temporary authoring
                // folder is left empty.
                Assert.StartsWith(program.AuthoringFolder, DiskBurner.Instance.WorkFolder);
                Assert.Empty(Directory.GetFileSystemEntries(program.TempAuthoringFolder));

                // an authoring folder that is a file: the export tells it
                program.AuthoringFolder = file;
                program.Save();
                Assert.DoesNotContain("Success", Export(new BackgroundTaskList(), Files(ExportType.M2TS)).Single());
            }
        }

        [Fact]
        public void DeviceExportGoesToTheTempFolderWhenNoOutputFolderIsSet()
        {
            using (var folder = new ProjectFolder())
            {
                var kept = Project(folder);
                var program = new ProgramPreferences();
                // An empty output folder makes Settings.OutputFolder give another folder, read
                // after the save. That folder lies outside the ProjectFolder, so finally deletes
                // the file.
                program.OutputFolder = "";
                program.Save();
                string output = Path.Combine(Settings.OutputFolder, "film_cut.ts");
                try
                {
                    Assert.Equal("Success: Export Device", Export(new BackgroundTaskList(), Files(ExportType.Device)).Single());
                    Assert.StartsWith("Warning: no output folder", DiskBurner.Instance.Warning.Single());
                    Assert.Equal(kept, File.ReadAllBytes(output));
                }
                finally { File.Delete(output); }
            }
        }

        [Fact]
        public void ReceiverExportStoresUnderTheNameGivenOrSendsOverTheNetwork()
        {
            using (var folder = new ProjectFolder())
            {
                var kept = Project(folder);
                ProjectManager.AddVideoTracks(folder.Recording("b.ts", 1));
                string usb = Path.Combine(folder.Projects, "usb");
                // Both settings go into the task list, and Export gets no further steps. The first
                // recording's cut is stored under the name given; the second, b.ts, keeps its own
                // name with _cut. No output folder is made.
                Export(new BackgroundTaskList(Files(ExportType.DeviceTechniport),
                    new TechnisatM2tsExportSettings(false, false, usb, "20260101_1200_show.MPG", 0, 1, false)));
                Assert.Equal(kept, File.ReadAllBytes(Path.Combine(usb, "20260101_1200_show.MPG")));
                Assert.Equal(new[] { "20260101_1200_show.MPG", "b_cut.ts" }, Directory.GetFiles(usb).Select(Path.GetFileName).OrderBy(n => n));
                Assert.False(Directory.Exists(folder.Output));

                string box = Directory.CreateDirectory(Path.Combine(folder.Projects, "box")).FullName;
                using (var receiver = new ReceiverStandIn(box))
                {
                    // The static port is pointed at the local receiver and set back in finally so
                    // later tests get the fixed value.
                    MediaFileProtocol.Port = receiver.Port;
                    Settings.TechnisatReceiverAddress = "127.0.0.1";
                    try
                    {
                        // With no folder and no name, the export goes over the network, and the
                        // receiver's folder gets film_cut.ts.
                        Assert.Equal("Success: Export to the receiver", Export(new BackgroundTaskList(), Files(ExportType.DeviceTechniport),
                            new TechnisatM2tsExportSettings(false, false, null, null, 0, 1, false)).Last());
                    }
                    finally { MediaFileProtocol.Port = 2376; }
                }
                Assert.Equal(kept, File.ReadAllBytes(Path.Combine(box, "film_cut.ts")));
            }
        }

        [Fact]
        public void SavedQuickExportRunsItsExportWithItsOptions()
        {
            // FilePath is static, so it is kept here and restored in finally.
            string quickFile = SaveQuickExport.FilePath;
            using (var folder = new ProjectFolder())
            {
                try
                {
                    SaveQuickExport.FilePath = Path.Combine(folder.Projects, "quick.xml");
                    // 188 * 30 = 5640 bytes splits the 42 packets into 30 and 12, the two files
                    // checked below, whose joined bytes equal the kept ones.
                    SaveQuickExport.Save(new List<QuickExportSetting> { new QuickExportSetting { NameExport = "Parts", Type = "Ts", SplitSize = 188 * 30 } });
                    SaveQuickExport.FilePath = Path.Combine(folder.Projects, "quick.xml");
                    var kept = Project(folder);

                    DiskBurner.Instance.Start(SaveQuickExport.Load().Single());
                    Assert.True(DiskBurner.Instance.Ticket.Wait(60000));
                    Assert.Equal(kept, Directory.GetFiles(folder.Output).OrderBy(f => f).SelectMany(File.ReadAllBytes));
                    Assert.Equal(2, Directory.GetFiles(folder.Output).Length);
                }
                finally { SaveQuickExport.FilePath = quickFile; }
            }
        }

        [Fact]
        public void MonitorShowsEachStepsProgressAndResult()
        {
            using (var folder = new ProjectFolder())
            {
                Project(folder);
                // The Ts step succeeds. The rewrite step, with no writer, fails and ends the run,
                // so the M2TS step never runs and Result has two lines. The next checks show the
                // progress, visibility and active state this leaves on each step.
                var steps = new ExportSettings[] { Files(ExportType.Ts), new RewriteExportSettings(null, null, false, false, false), Files(ExportType.M2TS) };
                Export(new BackgroundTaskList(), steps);
                Assert.Equal(new[] { "Success: Export Ts", "No disc writer is selected." }, DiskBurner.Instance.Result);
                Assert.Equal(new[] { 100, 0, 0 }, steps.Select(s => s.ProgressPercent.GetCurrentPercentOfTotalPercentArea(false)));
                Assert.Equal(new[] { true, true, false }, steps.Select(s => s.Visible));
                Assert.Equal(new[] { false, false, true }, steps.Select(s => s.Active));
                Assert.False(DiskBurner.Instance.IsExporting);

                // the step's progress after the first of two recordings, the second being gone
                ProjectManager.AddVideoTracks(folder.Recording("b.ts", 1));
                // The second recording is gone when its turn comes, so the step fails after one of
                // two recordings: 50 percent.
                File.Delete(Path.Combine(folder.Recordings, "b.ts"));
                var step = Files(ExportType.Ts);
                Assert.DoesNotContain("Success", Export(new BackgroundTaskList(), step).Single());
                Assert.Equal(50, step.ProgressPercent.GetCurrentPercentOfTotalPercentArea(false));
            }
        }

        [Fact]
        public void AStoppedExportRunsUntilItsThreadEnds()
        {
            using (var folder = new ProjectFolder())
            using (var gate = new ManualResetEvent(false))
            {
                Project(folder);
                // holds the export's thread at its first report
                JobEventListener.ReportFunction hold = _ => { if (Thread.CurrentThread.Name == "Export") gate.WaitOne(); return null; };
                JobEvents.Event += hold;
                try
                {
                    DiskBurner.Instance.Start(new BackgroundTaskList(), Files(ExportType.M2TS));
                    // The export's thread is held, so after Stop it is still exporting, and a
                    // second Start must throw.
                    DiskBurner.Instance.Stop();
                    Assert.True(DiskBurner.Instance.IsExporting);
                    Assert.Throws<InvalidOperationException>(() => DiskBurner.Instance.Start(new BackgroundTaskList(), Files(ExportType.Ts)));
                }
                finally { JobEvents.Event -= hold; gate.Set(); }
                Assert.True(DiskBurner.Instance.Ticket.Wait(60000));
                Assert.False(DiskBurner.Instance.IsExporting);
                Assert.Equal(TorbenixProcessStatus.CANCELED, DiskBurner.Instance.Ticket.Status);
                Assert.False(File.Exists(Path.Combine(folder.Output, "film_cut.m2ts")));
            }
        }
    }
}
