/*
 * Tests the recordings step through the classes its views call. It covers importing chunked
 * recordings, keeping list changes across save and load, and merging and splitting recordings. It
 * also covers error scans and their saved results, the selection kept during a scan, chapter, cut
 * and error definitions with their cut preview, and fetching recordings from a receiver and a UPnP
 * media server. Each test runs in its own temporary project folder. Some recordings there are
 * damaged by removing a single 188-byte transport stream packet. The nested classes SelectingScan
 * and MediaServer play a scan that changes the selection and a media server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using StandIns.Receiver;
using OpenSource.UPnP;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.ConversionXmlToCue;
using TORBENIX.Gui._2Recordings;
using TORBENIX.ProcessForm;
using TORBENIX.Projects;
using TORBENIX.TS;
using TORBENIX.Tests.Projects;
using Xunit;

namespace TORBENIX.Tests.Gui
{
    /// <summary>
    /// The recordings step's jobs, through the classes its views call.
    /// </summary>
    public class RecordingsStepTests
    {
        /// <summary>A recording of the given seconds whose 30th video packet is lost.</summary>
        private static string Damaged(ProjectFolder folder, string name, double seconds = 10)
        {
            string file = folder.Recording(name, seconds);
            var data = File.ReadAllBytes(file).ToList();
            // Removing the packet at 188 × 30 = 5640 bytes breaks the stream at that offset, which
            // the error scan is expected to report.
            data.RemoveRange(188 * 30, 188);
            File.WriteAllBytes(file, data.ToArray());
            return file;
        }

        [Fact]
        public void ImportJoinsTheChunksOfARecordingAndTakesAFileThatIsNoChunkAsOne()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                byte[] whole = File.ReadAllBytes(folder.Recording("whole.ts"));
                // Chunk names have the form name#part#id#; both parts here share the id 77.
                string first = Path.Combine(folder.Recordings, "Film#1#77#.ts"), second = Path.Combine(folder.Recordings, "Film#2#77#.ts");
                // The recording is split after 26 packets, at 188 × 26 = 4888 bytes, so joining
                // the two parts must rebuild it byte for byte.
                File.WriteAllBytes(first, whole.Take(188 * 26).ToArray());
                File.WriteAllBytes(second, whole.Skip(188 * 26).ToArray());
                // This .analyse file and the files below are expected to stay out of any chunked
                // recording. Their part is not a number, text follows the name, the name differs,
                // or the extension is not .ts.
                File.WriteAllText(first + ".analyse", "");
                folder.Recording("Film#x#77#.ts");
                folder.Recording("Film#1#77#_01.ts");
                folder.Recording("Other#0#5#.ts");
                File.WriteAllText(Path.Combine(folder.Recordings, "notes#1#2#.txt"), "not a recording");

                // Single requires that exactly one chunked recording, Film, is found among all
                // these files.
                var chunked = RecInfoHelper.GetChunkedRecordings(folder.Recordings).Single();
                Assert.Equal("Film", chunked.Name);
                Assert.Equal(new[] { first, second }, chunked.RecFiles);

                // A chunk with a different id, 78, must not be joined into the recording with id
                // 77.
                folder.Recording("Film#1#78#.ts");
                // Adding either chunk imports the whole joined recording as one file segment.
                var track = ProjectManager.AddVideoTracks(chunked.RecFiles.Take(1).ToArray()).Single();
                Assert.Equal(whole, File.ReadAllBytes(track.FileSegments.Single()));
                Assert.Equal(whole, File.ReadAllBytes(ProjectManager.AddVideoTracks(second).Single().FileSegments.Single()));
                Assert.Equal(whole.Length, track.FileSize);
                Assert.Equal(10, Math.Round(track.Duration.ToTimeSpan().TotalSeconds));
                // The joined file is named with part 0, so its title is Film#0#77#.
                Assert.Equal("Film#0#77#", track.MetaTitle);
                string doku = folder.Recording("Doku#Teil#1.ts");
                // Doku#Teil#1.ts does not have the chunk form and is imported as it is.
                Assert.Equal(new[] { doku }, ProjectManager.AddVideoTracks(doku).Single().FileSegments);

                // chunks whose joined file cannot be written: the import tells why through its
                // error box (here, under Mono, WPF's own assembly is what fails to load)
                string cut = Path.Combine(folder.Recordings, "Cut#1#8#.ts");
                File.WriteAllBytes(cut, whole.Take(188 * 26).ToArray());
                File.WriteAllBytes(Path.Combine(folder.Recordings, "Cut#2#8#.ts"), whole.Skip(188 * 26).ToArray());
                // A directory already at the joined file's path, Cut#0#8#.ts, keeps the join from
                // writing that file.
                Directory.CreateDirectory(Path.Combine(folder.Recordings, "Cut#0#8#.ts"));
                var error = Record.Exception(() => ProjectManager.AddVideoTracks(cut));
                Assert.Contains("PresentationFramework", Assert.IsType<FileNotFoundException>(error).Message);
            }
        }

        [Fact]
        public void DeletedAndMovedRecordingsStayAsTheyAreInTheSavedProject()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                var tracks = ProjectManager.AddVideoTracks(new[] { folder.Recording("a.ts"), folder.Recording("b.ts"), folder.Recording("c.ts") });
                var project = ProjectManager.Current;

                // With b removed the list is a, c. Moving index 0 down gives c, a, and that order
                // must survive saving and loading.
                project.VideoTracks.Remove(tracks[1]);
                project.MoveVideoTrackInVideoTrackList(0, Project.MoveDirection.DOWN);
                ProjectManager.Save();
                ProjectManager.Load("P");

                Assert.Equal(new[] { "c", "a" }, ProjectManager.Current.VideoTracks.Select(t => t.MetaTitle));
            }
        }

        [Fact]
        public void AMergeJoinsTheRecordingsInTheOrderOfTheListAndItsSplitTakesItsPlace()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                ProjectManager.AddVideoTracks(new[] { TrackEditTests.Encoded(folder, "a.ts", 2), TrackEditTests.Encoded(folder, "b.ts", 3) });
                // Moving b up gives the order b, a, which the merge follows.
                ProjectManager.Current.MoveVideoTrackInVideoTrackList(1, Project.MoveDirection.UP);
                var listed = ProjectManager.Current.VideoTracks.ToList();

                var merged = ProjectManager.DoMergeRecordings(new VideoTrackList(listed));
                // UpdateCutListAndChapters is expected to make one chapter per merged track, named
                // b and a, and to clear the cut added here.
                merged.MergedTracks = listed;
                merged.CutAreas.Add(new CutArea { Begin = 0, End = 188 });
                HandlingRecXmlFiles.UpdateCutListAndChapters(merged);

                // The merged file is named after the first listed track, with _merged added.
                Assert.Equal(Path.Combine(folder.Recordings, "b_merged.ts"), merged.VideoFilename);
                Assert.Equal(new[] { "b", "a" }, merged.Chapters.Select(c => c.Name));
                Assert.Empty(merged.CutAreas);

                var other = ProjectManager.AddVideoTracks(folder.Recording("c.ts")).Single();
                // A recording that is not a merge splits into nothing.
                Assert.Empty(ProjectManager.DoSplitRecording(other));
                Context.SelectedRecordings = new VideoTrackList(merged);
                // The merge is selected and given a menu entry before the split, so the test can
                // check that the split replaces both.
                ProjectManager.Current.ProjectMenu.AddMenuRecord();
                var split = ProjectManager.DoSplitRecording(merged);
                // The parts follow the chapters: b is 3 seconds long and a is 2 seconds.
                Assert.Equal(new[] { 3, 2 }, split.Select(t => (int)Math.Round(t.Duration.ToTimeSpan().TotalSeconds)));
                Assert.All(split, p => Assert.True(p.IsChapter && p.FileSize > 0));
                // the parts meet at a key frame: each frame of the recording is in one part
                Assert.Equal(TrackEditTests.Frames(merged.VideoFilename), split.Sum(p => TrackEditTests.Frames(p.FileSegments[0])));
                // The parts take the merge's place at the head of the list, followed by c.
                Assert.Equal(split.Concat(new[] { other }), ProjectManager.Current.VideoTracks);
                Assert.Equal(split, Context.SelectedRecordings);
                // The menu buttons follow the track list, one per track, each named after its
                // file.
                Assert.Equal(ProjectManager.Current.VideoTracks.Select(t => Path.GetFileNameWithoutExtension(t.VideoFilename)), ProjectManager.Current.DiskMenus[0].Buttons.Select(b => b.Text));

                // the last chapter starts after the last key frame: it stays in the part before; a part file left from before is not taken
                var twelve = ProjectManager.AddVideoTracks(TrackEditTests.Encoded(folder, "d.ts", 12)).Single();
                // With chapters at 0–6, 6–11.8 and 11.8–12, the expected parts are 6 seconds and
                // 5.8 + 0.2 = 6 seconds.
                twelve.Chapters.AddRange(new[] { new Chapter(0, 6), new Chapter(6, 11.8), new Chapter(11.8, 12) });
                // A file with a part's name made before the split must not be taken over; it no
                // longer exists after the split.
                string left = folder.Recording("d_03.ts");
                Assert.Equal(new[] { 6, 6 }, ProjectManager.DoSplitRecording(twelve).Select(t => (int)Math.Round(t.Duration.ToTimeSpan().TotalSeconds)));
                Assert.False(File.Exists(left));
            }
        }

        [Fact]
        public void TheScansKeepTheirFindingsWithTheRecording()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                string file = Damaged(folder, "film.ts");
                var track = ProjectManager.AddVideoTracks(file).Single();
                var other = ProjectManager.AddVideoTracks(folder.Recording("other.ts")).Single();

                // The scan runs on track while other, the recording added last, stays the current
                // one.
                track.ErrorScan();
                Assert.Same(other, Context.Recording);
                Assert.Equal(100, track.AnalyseInformation.ErrorScanProgress);
                var error = track.AnalyseInformation.ErrorAreas.Single();
                Assert.Equal(new long[] { TsFile.VideoPid }, error.PidList);
                // The error is expected at the removed packet's offset, 5640, on the video PID, at
                // a time between 4 and 6 s of the 10-second recording.
                Assert.Equal(188 * 30, error.Begin);
                Assert.InRange(error.BeginTimestamp.Ticks, 4 * TimeSpan.TicksPerSecond, 6 * TimeSpan.TicksPerSecond);
                other.ErrorScan();
                Assert.Empty(other.AnalyseInformation.ErrorAreas);

                // (the errors' WPF members keep them from Mono's serializer, so a scan without errors is saved)
                other.SaveAnalyseFile();
                ProjectManager.New("Q", Project.ProjectType.File);
                var again = ProjectManager.AddVideoTracks(other.VideoFilename).Single();
                Assert.Equal(100, again.AnalyseInformation.ErrorScanProgress);

                // DemuxOnFormatCheck is static, switched on only for this check and reset in
                // finally. With it on, the check is expected to keep the recording's file name and
                // to write files into the output folder.
                TSParser.DemuxOnFormatCheck = true;
                try { Assert.True(new VideoTrackFormCheckExtension().DoVideoTrackFormCheck(again)); }
                finally { TSParser.DemuxOnFormatCheck = false; }
                Assert.Equal(Path.Combine(folder.Recordings, "other.ts"), again.VideoFilename);
                Assert.NotEmpty(Directory.GetFiles(folder.Output));
            }
        }

        [Fact]
        public void AScanLeavesTheSelectionMadeWhileItRuns()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                var tracks = ProjectManager.AddVideoTracks(new[] { folder.Recording("a.ts"), folder.Recording("b.ts"), folder.Recording("c.ts") });
                // The scan runs on tracks[0] and, while it runs, selects the other two tracks the
                // way a user might.
                var scan = new SelectingScan { Selection = new VideoTrackList(tracks.Skip(1)) };

                Assert.Equal("OK", VideoTrackFormCheckExtension.Run(tracks[0], scan));
                Assert.Equal(new[] { tracks[0] }, scan.Scanned);
                // Run must leave the selection made during the scan, not restore the one from
                // before it.
                Assert.Same(scan.Selection, Context.SelectedRecordings);
            }
        }

        /// <summary>A scan during which the user selects other recordings in the list.</summary>
        private sealed class SelectingScan : TORBENIX.Function.FunctionBase
        {
            /// <summary>
            /// The test sets Selection before the run, and TrackRun makes it the current selection.
            /// </summary>
            public VideoTrackList Selection;
            public readonly List<VideoTrack> Scanned = new List<VideoTrack>();

            /// <summary>
            /// Called for each scanned track: it records the track, changes the selection and
            /// reports success.
            /// </summary>
            protected override bool TrackRun(VideoTrack track)
            {
                Scanned.Add(track);
                Context.SelectedRecordings = Selection;
                return true;
            }
        }

        [Fact]
        public void DefinitionsSetChaptersDeleteAreasTurnErrorsIntoCutsAndPreviewThem()
        {
            using (var folder = new ProjectFolder())
            {
                // The static selection is cleared first; with no project open, there are no
                // definitions to work on.
                Context.SelectedRecordings = null;
                Assert.Null(AL.Init.ProjectGettingWorkedOn);
                ProjectManager.New("P", Project.ProjectType.File);
                string file = Path.Combine(folder.Recordings, "film.ts");
                TsFile.Write(file, 60, 3, 600);
                var data = File.ReadAllBytes(file).ToList();
                // Packet 300, at 188 × 300 = 56400 bytes, is removed so the scan finds one error.
                data.RemoveRange(188 * 300, 188);
                File.WriteAllBytes(file, data.ToArray());
                var track = ProjectManager.AddVideoTracks(file).Single();
                track.ErrorScan();
                // After the scan, the definitions belong to the scanned track.
                var defs = AL.Init.ProjectGettingWorkedOn;
                Assert.Same(track, defs.Recording);

                defs.AutoChapterAmount = 3;
                defs.CreateChaptersAutomatically();
                // Without AutoChapterConfirmed, CreateChaptersAutomatically adds nothing.
                Assert.Empty(defs.Chapters);
                defs.AutoChapterConfirmed = true;
                defs.CreateChaptersAutomatically();
                // Three automatic chapters are expected at 0, 20 and 40 seconds, a third of the
                // recording each.
                Assert.Equal(new[] { 0.0, 20, 40 }, defs.Chapters.Select(c => Math.Round(c.LowerLimit)));
                defs.AutoChapterMinutes = 1;
                // With one-minute chapters the recording gets a single chapter, which replaces the
                // three.
                defs.CreateChaptersAutomatically();
                var chapter = defs.Chapters.Single();

                // A chapter from −5 to 5 is clipped to 0–5, and renumbering names the chapters in
                // order.
                defs.AddChapterAccordingToDefaults(new Chapter(-5, 5), true);
                defs.RenumberChapters();
                Assert.Equal(new[] { 0.0, 5 }, new[] { defs.Chapters[0].LowerLimit, defs.Chapters[0].UpperLimit });
                Assert.Equal(new[] { "Chapter 1", "Chapter 2" }, defs.Chapters.Select(c => c.Name));

                // Without cuts there is no cut preview.
                Assert.Null(defs.CreateCutPreview());
                defs.Errors.Convert();
                // Converting a second time must not add a second cut for the same error.
                defs.Errors.Convert();
                var cut = defs.Cuts.Single();
                Assert.True(cut.Begin <= 188 * 300 && cut.End > 188 * 300);
                Assert.True(defs.Areas.Errors.Single().IsConverted);
                // The preview is expected to hold the 50 packets up to CuttedStart and the 50
                // packets starting one packet after it.
                int damaged = (int)cut.CuttedStart;
                Assert.Equal(data.Skip(damaged - 50 * 188).Take(50 * 188).Concat(data.Skip(damaged + 188).Take(50 * 188)), File.ReadAllBytes(defs.CreateCutPreview()));
                // a cut apart from it, and one whose area overlaps that cut's
                var apart = new CutArea { Begin = 188 * 500, CuttedStart = 188 * 520, CuttedEnd = 188 * 530, End = 188 * 550 };
                var overlapping = new CutArea { Begin = 188 * 540, CuttedStart = 188 * 545, CuttedEnd = 188 * 546, End = 188 * 580 };
                defs.Cuts.Add(overlapping);
                defs.Cuts.Add(apart);
                // Bytes joins packet ranges given as start, end pairs: Bytes(500, 520, 530, 545)
                // gives packets 500–519 followed by 530–544.
                byte[] Bytes(params int[] packets) => Enumerable.Range(0, packets.Length / 2).SelectMany(i => data.Skip(188 * packets[2 * i]).Take(188 * (packets[2 * i + 1] - packets[2 * i]))).ToArray();
                // The overlapping areas 500–550 and 540–580 are previewed as one run: 500–520,
                // 530–545 and 546–580. They come after the first cut's part, although they were
                // added in the reverse order.
                Assert.Equal(data.Skip(damaged - 50 * 188).Take(50 * 188).Concat(data.Skip(damaged + 188).Take(50 * 188)).Concat(Bytes(500, 520, 530, 545, 546, 580)), File.ReadAllBytes(defs.CreateCutPreview()));

                defs.DeleteAreas(new List<BaseArea> { chapter, cut, apart, overlapping });
                Assert.Equal(2, defs.Areas.All.Count);
                // the cuts of two errors in the first frames begin at the start; listed later one first
                defs.Cuts.Add(new CutArea { Begin = 0, CuttedStart = 188 * 20, CuttedEnd = 188 * 21, End = 188 * 70 });
                defs.Cuts.Add(new CutArea { Begin = 0, CuttedStart = 188 * 10, CuttedEnd = 188 * 11, End = 188 * 60 });
                // Both cuts start at 0, so their pieces are ordered by CuttedStart: 0–10, 11–20,
                // then 21 up to the later End, 70.
                Assert.Equal(Bytes(0, 10, 11, 20, 21, 70), File.ReadAllBytes(defs.CreateCutPreview()));
            }
        }

        [Fact]
        public void RecordingsAreFetchedFromTheReceiver()
        {
            using (var folder = new ProjectFolder())
            using (var box = new TempFolder())
            {
                TsFile.Write(box.File("news.ts"), 2);
                using (var receiver = new ReceiverStandIn(box.Path))
                {
                    // MediaFileProtocol.Port is static; it points at the ReceiverStandIn for this
                    // test and is set back in finally.
                    MediaFileProtocol.Port = receiver.Port;
                    try
                    {
                        // Connecting to the host name receiver is expected to return null.
                        Assert.Null(RecInfoHelper.ConnectReceiver("receiver"));
                        var protocol = RecInfoHelper.ConnectReceiver("127.0.0.1");
                        // The root folder, asked for with an empty path, holds the one recording,
                        // news.
                        var news = protocol.GetFolder(new List<string> { "" }).Single();

                        var fetched = RecInfoHelper.FetchFromReceiver(protocol, news.Id, news.Name, folder.Recordings);
                        Assert.Equal(File.ReadAllBytes(box.File("news.ts")), File.ReadAllBytes(fetched.RecFiles.Single()));
                        ProjectManager.New("P", Project.ProjectType.File);
                        // The fetched file is imported with its name, news, as the title.
                        Assert.Equal("news", ProjectManager.AddVideoTracks(fetched.RecFiles).Single().MetaTitle);

                    }
                    finally { MediaFileProtocol.Port = 2376; }
                }
            }
        }

        [Fact]
        public void ARecordingOfAMediaServerIsListedDownloadedAndImported()
        {
            using (var folder = new ProjectFolder())
            using (var server = new MediaServer())
            {
                string file = folder.Recording("source.ts");
                server.Recording = File.ReadAllBytes(file);
                var preferences = new ProgramPreferences();
                // The first device URL leads nowhere, so only the MediaServer's description should
                // produce a device.
                preferences.UpnpDevices = "http://127.0.0.1:1/none.xml;" + server.Url + "description.xml";
                preferences.Save();

                var devices = new List<UPnPDevice>();
                new UPnPSmartControlPoint((sender, device) => { lock (devices) devices.Add(device); },
                    new ProgramPreferences().UpnpDevices.Split(';'));
                // Waits up to 100 × 50 ms = 5 s for a device, then 300 ms more before Single
                // requires exactly one.
                for (int i = 0; i < 100 && devices.Count == 0; i++)
                    Thread.Sleep(50);
                Thread.Sleep(300);
                var directory = devices.Single().GetServices(RecInfoHelper.ContentDirectory).Single();

                var folders = new List<KeyValuePair<string, string>>();
                // Browsing the root, id 0, yields no recordings but fills folders with its
                // containers; browsing that one folder then yields the recording.
                Assert.Empty(RecInfoHelper.BrowseUpnp(directory, "0", folder.Output, folders));
                var rec = RecInfoHelper.BrowseUpnp(directory, folders.Single().Key, folder.Output, folders).Single();
                // The title News/Late becomes the file name News_Late.ts in the output folder.
                Assert.Equal(Path.Combine(folder.Output, "News_Late.ts"), rec.DestFilename);

                // The output folder is created before the download writes into it.
                Directory.CreateDirectory(folder.Output);
                var ticket = VideoTrackFormCheckExtension.StartUpnpDownload(rec.Url, rec.DestFilename, rec.TargetSize);
                long read = 0;
                // The callback receives the bytes done and the total; the last value of done is
                // kept to compare with the served size.
                new VideoTrackFormCheckExtension().UpnpDownloadInfo((done, total) => read = done);
                Assert.Equal(TorbenixProcessStatus.Finished, ticket.Status);
                Assert.Equal(server.Recording.Length, read);
                ProjectManager.New("P", Project.ProjectType.File);
                Assert.Equal(server.Recording.Length, ProjectManager.AddVideoTracks(rec.DestFilename).Single().FileSize);
            }
        }

        /// <summary>
        /// A UPnP media server on 127.0.0.1: its description, a content directory with a folder
        /// holding one recording, and the recording.
        /// </summary>
        private sealed class MediaServer : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public MediaServer()
            {
                Url = "http://127.0.0.1:" + FtpServer.FreePort() + "/";
                listener.Prefixes.Add(Url);
                listener.Start();
                // Requests are served on a background thread, so the still-open listener does not
                // keep the test process running.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            public string Url { get; private set; }
            /// <summary>
            /// Recording must be set before the file or its size is requested.
            /// </summary>
            public byte[] Recording;

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        string request = new StreamReader(context.Request.InputStream).ReadToEnd();
                        // Only the path /film.ts returns the recording's bytes; every other
                        // request gets the answer built from its body.
                        byte[] answer = context.Request.Url.AbsolutePath == "/film.ts" ? Recording : System.Text.Encoding.UTF8.GetBytes(Answer(request));
                        context.Response.OutputStream.Write(answer, 0, answer.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            }

            private string Answer(string request)
            {
                // An empty body is taken as a request for the device description, which lists the
                // content directory and its control URL.
                if (request == "")
                    return "<root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device><friendlyName>Server</friendlyName><modelName>Stand</modelName><serviceList>"
                        + "<service><serviceType>" + RecInfoHelper.ContentDirectory + "</serviceType><controlURL>/control</controlURL></service></serviceList></device></root>";
                // Browsing object 0 returns container 7, the Recordings folder; any other Browse
                // returns item 8 with the recording's size and URL.
                string didl = request.Contains("<ObjectID>0</ObjectID>")
                    ? "<container id=\"7\"><dc:title>Recordings</dc:title></container>"
                    : "<item id=\"8\"><dc:title>News/Late</dc:title><res size=\"" + Recording.Length + "\">" + Url + "film.ts</res></item>";
                didl = "<DIDL-Lite xmlns=\"urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">" + didl + "</DIDL-Lite>";
                // The DIDL document is escaped because the Browse response carries it as text
                // inside the Result element.
                return "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><u:BrowseResponse xmlns:u=\"" + RecInfoHelper.ContentDirectory
                    + "\"><Result>" + System.Security.SecurityElement.Escape(didl) + "</Result></u:BrowseResponse></s:Body></s:Envelope>";
            }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
