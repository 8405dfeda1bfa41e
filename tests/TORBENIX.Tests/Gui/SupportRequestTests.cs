/*
 * Tests the support request flow. Collect packs the log, the configuration files, the chosen
 * project and a serialized SupportInfo into a zip archive. The tests also cover checking the
 * customer's input, uploading the archive to an FTP server, saving, listing and removing sent
 * requests, and retrying a failed upload at the next start. SupportFolder points the static log
 * and support folder paths into a temporary project folder and sets the static customer data and
 * new request. Its Dispose puts the paths back, so each test that touches them runs inside one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.Basics;
using TORBENIX.Function;
using TORBENIX.Gui;
using TORBENIX.Gui._0BaseGuis;
using TORBENIX.Gui.SupportData;
using TORBENIX.Projects;
using TORBENIX.Projects.DiskMenus;
using Xunit;

namespace TORBENIX.Tests.Gui
{
    public class SupportRequestTests
    {
        /// <summary>
        /// A project folder and configuration of its own, with the log and the support request's
        /// folder in it, and a new request as the wizard's first page leaves it.
        /// </summary>
        private sealed class SupportFolder : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so these hold the paths from
            /// before the constructor replaces them, and Dispose can restore them.
            /// </summary>
            private readonly string logBefore = Logger.LogFile;
            private readonly string supportBefore = TMStorage.TorleraSupportFolderPath;
            public readonly ProjectFolder Projects = new ProjectFolder();
            public readonly SupportHelper Helper = new SupportHelper();
            /// <summary>
            /// Dispose deletes the archive path as it was at construction; after SaveRequest,
            /// SupportFilePath moves on to the next number, as the FTP test shows.
            /// </summary>
            private readonly string archive;

            public SupportFolder()
            {
                // The ".." places the log and support folders beside the recordings folder, inside
                // the temporary configuration.
                Logger.LogFile = Path.Combine(Projects.Recordings, "..", "log", "TORBENIX.log");
                TMStorage.TorleraSupportFolderPath = Path.Combine(Projects.Recordings, "..", "support", "request");
                Configuration.CustomerFirstName = "Max";
                Configuration.CustomerEmail = "max@example.com";
                SupportRequestStore.NewSupReq = new SupportInfo
                {
                    CustomerName = "Max", CustomerEmail = "max@example.com", ErrorDescription = "The cut stops at the second recording.",
                    InfoDevice = new SupportInfoDevice { DeviceName = "Receiver" }
                };
                archive = Helper.SupportFilePath;
            }

            /// <summary>An archive as Collect writes it, with a few bytes.</summary>
            public void Archive(int bytes)
            {
                // The byte cast wraps the index, so the content repeats 0 to 255; for example,
                // index 300 becomes byte 44.
                File.WriteAllBytes(Helper.SupportFilePath, Enumerable.Range(0, bytes).Select(i => (byte)i).ToArray());
            }

            public void Dispose()
            {
                File.Delete(archive);
                Logger.LogFile = logBefore;
                TMStorage.TorleraSupportFolderPath = supportBefore;
                // Projects is disposed last; it clears the current project and removes the
                // temporary configuration.
                Projects.Dispose();
            }
        }

        [Fact]
        public void TheArchiveHoldsTheRequestTheLogsTheConfigurationAndTheChosenProject()
        {
            using (var support = new SupportFolder())
            {
                // A saved project with one disk menu is what puts project.dvrpp, Project.xml and
                // Menu0.xml into the archive.
                ProjectManager.New("P", Project.ProjectType.File);
                ProjectManager.Current.DiskMenus.Add(new DiskMenu());
                ProjectManager.SaveAs("P");
                // Writing a line makes sure the log file exists, so it is packed as
                // log/TORBENIX.log.
                Messages.logger.Info("Starting MainWindow() constructor.");
                SupportRequestStore.NewSupReq.Attachments = new List<string> { SupportHelper.ProjectFile, SupportHelper.SystemInformation };
                var steps = new List<string>();

                // The callback receives each step number with the total, here six steps in order.
                Assert.True(support.Helper.Collect(ProjectManager.Current, (step, count) => steps.Add(step + "/" + count)));

                Assert.Equal(new[] { "1/6", "2/6", "3/6", "4/6", "5/6", "6/6" }, steps);
                using (ZipArchive zip = ZipFile.OpenRead(support.Helper.SupportFilePath))
                {
                    Assert.Equal(new[] { "log/TORBENIX.log", "User.config", "TORBENIXGui.exe.config", "project.dvrpp", "Project.xml", "Menu0.xml", "SupportInfo.sreq" },
                        zip.Entries.Select(e => e.FullName));
                    using (Stream stream = zip.GetEntry("SupportInfo.sreq").Open())
                    {
                        var info = (SupportInfo)new XmlSerializer(typeof(SupportInfo)).Deserialize(stream);
                        Assert.Equal("Receiver", info.InfoDevice.DeviceName);
                        // Collect adds a note after the two chosen names for the attachment it
                        // left out, so the note sits at index 2.
                        Assert.StartsWith(SupportHelper.SystemInformation + " left out: ", info.Attachments[2]);
                    }
                }
                // Load reads the request back out of the archive at SupportFilePath.
                Assert.Equal("Receiver", support.Helper.Load().InfoDevice.DeviceName);
                Assert.Equal("Max_TORBENIX_1.supreq", Path.GetFileName(support.Helper.SupportFilePath));
            }
        }

        [Fact]
        public void WithoutAnOpenProjectTheArchiveNotesThatTheProjectIsLeftOut()
        {
            using (var support = new SupportFolder())
            {
                SupportRequestStore.NewSupReq.Attachments = new List<string> { SupportHelper.ProjectFile };

                // Collect still succeeds with no project.
                Assert.True(support.Helper.Collect(null, (step, count) => { }));

                using (ZipArchive zip = ZipFile.OpenRead(support.Helper.SupportFilePath))
                using (Stream stream = zip.GetEntry("SupportInfo.sreq").Open())
                    Assert.StartsWith(SupportHelper.ProjectFile + " left out: ", ((SupportInfo)new XmlSerializer(typeof(SupportInfo)).Deserialize(stream)).Attachments[1]);
            }
        }

        [Fact]
        public void TheChecksRefuseAMalformedAddressAndALazyDescription()
        {
            Assert.True(SupportHelper.IsEmailAddress("max@example.com"));
            // An address whose domain has no dot is refused, and so is one with a space or an
            // empty string.
            Assert.False(SupportHelper.IsEmailAddress("max@example"));
            Assert.False(SupportHelper.IsEmailAddress("max example@example.com"));
            Assert.False(SupportHelper.IsEmailAddress(""));
            // Trailing spaces do not keep a short, general description from counting as lazy.
            Assert.True(SupportHelper.IsLazyDescription("Does not work.                 "));
            Assert.False(SupportHelper.IsLazyDescription("The cut stops at the second recording."));
        }

        [Fact]
        public void ARequestIsSentToTheFtpServerThenSavedListedAndRemoved()
        {
            using (var support = new SupportFolder())
            using (var server = new FtpServer(FtpServer.FreePort()))
            {
                var prefs = new ProgramPreferences();
                // Uploads go to a local FTP server on a port that was free when picked.
                prefs.SupportUpload = FtpServer.Url(server.Port);
                prefs.Save();
                // A 200000-byte archive gives the upload several progress reports; the test
                // expects the last one to be 8.
                support.Archive(200000);
                var progress = new List<int>();
                support.Helper.Progress += (sender, p) => progress.Add(p);

                Assert.True(support.Helper.Transmit());
                Assert.Equal(File.ReadAllBytes(support.Helper.SupportFilePath), File.ReadAllBytes(server.Folder.File("max@example.com.supreq")));
                Assert.Equal(8, progress.Last());
                // A successful upload leaves no request pending.
                Assert.False(SupportHelper.HasPendingRequest);

                // Saving the request raises SupportFileId to 1 and moves the next archive name to
                // number 2.
                SupportRequest saved = support.Helper.SaveRequest("1.0");
                // An unfinished XML file in the requests folder must not stop LoadAll, which still
                // finds exactly one request.
                File.WriteAllText(Path.Combine(SupportHelper.SupportRequestsFolder, "broken.xml"), "<SupportRequest>");
                Assert.Equal(1, Configuration.SupportFileId);
                Assert.Equal("Max_TORBENIX_2.supreq", Path.GetFileName(support.Helper.SupportFilePath));
                SupportRequest listed = Assert.Single(SupportRequest.LoadAll());
                Assert.Equal(saved.ListItemTitle, listed.ListItemTitle);
                Assert.EndsWith("The cut stops at the second recording.", listed.ListItemTitle);
                // The listed request's zip holds the full 200000 bytes, so the saved copy is the
                // whole archive.
                Assert.Equal(200000, new FileInfo(listed.ZipFilename).Length);

                // RemoveRequest takes the request off the list and also deletes its zip file.
                listed.RemoveRequest();
                Assert.Empty(SupportRequest.LoadAll());
                Assert.False(File.Exists(listed.ZipFilename));
            }
        }

        [Fact]
        public void ARequestThatCouldNotBeSentIsSentAtTheNextStart()
        {
            using (var support = new SupportFolder())
            {
                support.Archive(1000);
                SupportHelper.TransmitPendingRequest();
                // Before SupportUpload is set, an upload with the default preference fails.
                Assert.False(DataTransmitter.UploadFtp(support.Helper.SupportFilePath, "no-address.supreq"));
                // Nothing listens on this port yet, so Transmit fails and the request stays
                // pending.
                int port = FtpServer.FreePort();
                var prefs = new ProgramPreferences();
                prefs.SupportUpload = FtpServer.Url(port);
                prefs.Save();

                Assert.False(support.Helper.Transmit());
                Assert.True(SupportHelper.HasPendingRequest);

                // Once a server listens on the same port, TransmitPendingRequest uploads the
                // stored 1000-byte archive and clears the pending flag.
                using (var server = new FtpServer(port))
                {
                    SupportHelper.TransmitPendingRequest();
                    Assert.Equal(1000, new FileInfo(server.Folder.File("max@example.com.supreq")).Length);
                    Assert.False(SupportHelper.HasPendingRequest);
                }
            }
        }
    }
}
