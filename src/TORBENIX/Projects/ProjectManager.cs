/*
 * Keeps the open project in a static Current and moves projects between memory and the project
 * directory. Each project lives in a folder named after it, holding the XML project file, one
 * binary file per recording and its menu files. Load rebuilds Current from such a folder, and Save
 * and DoAutosave write it back through SaveInternal. GetProjectList scans the folders, drops
 * unreadable ones, and deletes leftover backup folders and stray files. The rest turns chosen
 * files into VideoTracks and splits or merges recordings, keeping Current.VideoTracks,
 * Context.SelectedRecordings and the menu links in step.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using Languages;
using TORBENIX;
using TORBENIX.Guide;
using TORBENIX.Basics;
using TORBENIX.AppLogic;
using TORBENIX.Player;
using TORBENIX.Generator.CFParser;
using TORBENIX.Projects.DiskMenus;

namespace TORBENIX.Projects {
    public static partial class ProjectManager
    {
        public const int TRIM_FILENAME_LEN = 150;
        public const int NEW_FILENAME_LEN = 50;

        /// <summary>
        /// Folder name of the autosave; Project.RealName shows this name as unsaved, and
        /// GetProjectBasics never makes a placeholder for it.
        /// </summary>
        public const string AutosaveName = "_autosave";

        private static Project _currentProject;
        private static object lockCurrent = new object();

        public static string SupportRequestProjectName
        {
            get
            {
                // Formats the current time with FixedData's format, so each read gives a name for
                // the moment of reading.
                return String.Format(FixedData.SupportRequestProjectTimeStampFormat, DateTime.Now);
            }
        }

        public static Project Current
        {
            get { lock (lockCurrent) { return _currentProject; } }
            set { lock (lockCurrent) { _currentProject = value; } }
        }

        /// <summary>
        /// Optional hook, run on every track made by a split or a merge when it is set.
        /// </summary>
        public delegate void dRunAnalyserQuickStep(VideoTrack track);
        public static dRunAnalyserQuickStep RunAnalyserQuickStep;
        public static Func<VideoTrack, string> CamcorderMergeFunc;
        public static Action ShowTranscodeRecodeInfo;


        /// <summary>
        /// Replaces Current outright with an empty project; the one open before is dropped without
        /// saving.
        /// </summary>
        public static void New(string projectName, Project.ProjectType type)
        {
            Current = new Project();
            Current.Name = projectName;
            Current.Type = type;
            Current.CreateDate = DateTime.Now;
            Current.DiskMenus.Clear();
            Current.Menu = new DiskMenus.DiskMenu();
        }

        private static List<Project> projects;

        /// <summary>
        /// With reloadFromFileSystem false this returns an empty list and leaves the cached list as
        /// it is. Otherwise it scans each folder of ProjectDirectory and keeps those
        /// GetProjectBasics turns into a project. It then deletes leftover folders and files, where
        /// errors are only logged, and returns the projects ordered by Name.
        /// </summary>
        public static List<Project> GetProjectList(bool reloadFromFileSystem)
        {

            List<Project> list = new List<Project>();

            if (reloadFromFileSystem)
            {
                //Find project folders
                DirectoryInfo info = new DirectoryInfo(ProjectDirectory);
                if (!info.Exists)
                    return list;
                DirectoryInfo[] dis = info.GetDirectories();

                // cleanup and removing invalid project folders
                if (!FixedData.AllowBackupFolders)
                {
                    // Keeps only folders that hold the project file, matching folder names
                    // lower-cased.
                    List<string> validProjectFolders = new List<string>();
                    foreach (var p in dis.Where(d => File.Exists(Path.Combine(d.FullName, FilenameStart + FilenameExt)))) { validProjectFolders.Add(Path.GetFileName(p.FullName).ToLower()); }
                    dis = dis.Where(d => validProjectFolders.Contains(Path.GetFileName(d.FullName).ToLower())).ToArray();
                }

                foreach (DirectoryInfo i in dis)
                {
                    Project p = GetProjectBasics(i.Name);
                    if (p != null)
                    {
                        p.InitProjectListBaseInfos();
                        list.Add(p);
                    }
                }

                try { CleanInvalidProjectFolderItems(list.Select(p => p.Name.ToLower()).ToList()); }
                catch (Exception e) { CrashLog.HandleException(e); }

                //Sort Order
                projects = new List<Project>(list);
                
                projects.Sort(delegate(Project x, Project y)
                {
                    return x.TimestampSaved.CompareTo(y.TimestampSaved);
                });
                
                projects.Sort(delegate(Project x, Project y)
                {
                    return x.TimestampSaved.CompareTo(y.TimestampSaved);
                });

                projects.Sort(delegate (Project x, Project y)
                {
                    return x.Name.CompareTo(y.Name);
                });

                // This last sort, by Name through string.CompareTo, gives the final order;
                // projects keeps the result for CleanUpProjectFolder.
                projects.Sort(delegate (Project x, Project y)
                {
                    return x.Name.CompareTo(y.Name);
                });

                list = new List<Project>(projects);
            }
            return list;
        }

        /// <summary>
        /// Deserializes the project file of one folder. Returns null for types other than File that
        /// appear in FixedData.ProjectTypeMap. An unreadable file gives null when backup folders
        /// are allowed or the folder is the autosave, and otherwise a project carrying only the
        /// folder name.
        /// </summary>
        private static Project GetProjectBasics(string projectName)
        {
            Project p = null;
            DirectoryInfo di = new DirectoryInfo(Path.Combine(ProjectDirectory, projectName));
            string name = Path.Combine(di.FullName, FilenameStart + FilenameExt);


            XmlSerializer xs = new XmlSerializer(typeof(Project));
            try
            {
                using (var strm = new StreamReader(name))
                {

                    p = (Project)xs.Deserialize(XmlReader.Create(strm));

                    if (p.Type != Project.ProjectType.File && FixedData.ProjectTypeMap.Keys.Contains(p.Type))
                        p = null;

                }
            }
            catch (Exception e)
            {
                if (!FixedData.AllowBackupFolders && projectName != AutosaveName)
                {
                    p = new Project { Name = projectName }; // listed by its name: opening it fails and offers its deletion
                }
            }
            return p;
        }

        /// <summary>
        /// Deletes, with their contents, the folders of ProjectDirectory whose lower-cased name is
        /// not a valid project but starts with one: with "trip" valid, "trip" stays and "trip_old"
        /// or "trip2" goes. It then deletes each file directly in ProjectDirectory unless its name
        /// equals a valid name, a dot and FilenameExt, compared case-insensitively. An empty list
        /// of valid names deletes no folder but every top-level file.
        /// </summary>
        private static void CleanInvalidProjectFolderItems(List<string> validProjectFolders)
        {
            List<DirectoryInfo> backupFolders = new List<DirectoryInfo>();

            DirectoryInfo currentFolder = new DirectoryInfo(ProjectDirectory);

            var allBackupFolders = currentFolder.GetDirectories()
                .Where(d => !validProjectFolders.Contains(d.Name.ToLower()) && validProjectFolders.Where(v => d.Name.ToLower().StartsWith(v) && !d.Name.ToLower().Equals(v))
                .FirstOrDefault() != null);

            foreach (var b in allBackupFolders) { backupFolders.Add(b); }

            foreach (var dir in backupFolders) { dir.Delete(true); }

            var invalidProjectFiles = currentFolder.GetFiles()
                .Where(d => validProjectFolders.Where(v =>
                    String.Format("{0}.{1}", v, FilenameExt).ToLower().Equals(d.Name.ToLower())).FirstOrDefault() == null);

            foreach (var file in invalidProjectFiles) { file.Delete(); }
        }

        /// <summary>
        /// Uses the list cached by the last GetProjectList(true); before that call projects is null
        /// and this throws.
        /// </summary>
        public static void CleanUpProjectFolder()
        {
            CleanInvalidProjectFolderItems(projects.Select(p => p.Name.ToLower()).ToList());
        }

        /// <summary>
        /// Clears the selection first, then deserializes the project file. Current changes only
        /// once that succeeds, and a missing or unreadable project file throws to the caller. The
        /// XML holds only file names, so the track and menu lists are emptied and refilled from the
        /// files named in VideoTrackFiles and MenuFiles.
        /// </summary>
        public static void Load(string projectName)
        {
            Context.SelectedRecordings = null;
            DirectoryInfo di = new DirectoryInfo(Path.Combine(ProjectDirectory, projectName));

            XmlSerializer xs = new XmlSerializer(typeof(Project));

            string name = Path.Combine(di.FullName, FilenameStart + FilenameExt);
            using (StreamReader strm = new StreamReader(name))
            {
                Current = (Project)xs.Deserialize(XmlReader.Create(strm));
                FormatConfig.Instance.ProposedFormat = Current.ProposedFormat;
                Current.VideoTracks.Clear();
                Current.DiskMenus.Clear();
            }

            FileInfo fi = null;
            string path;
            // A track file that fails to open or deserialize is reported through ProjectMessages
            // and skipped, so the loaded tracks keep their order but may be fewer than the names.
            foreach (string s in Current.VideoTrackFiles)
            {
                try
                {
                    path = Path.Combine(di.FullName, s);
                    fi = new FileInfo(path);
                    using (FileStream fs = fi.OpenRead())
                    {
                        VideoTrack track = (VideoTrack)new BinaryFormatter().Deserialize(fs);
                        Current.VideoTracks.Add(track);
                    }
                }
                catch (Exception ex) { ProjectMessages.Add(ml.errProject.TrackLoadFail, ex); }
            }

            // Missing menu files are skipped silently; a menu that fails to load is reported and
            // skipped.
            foreach (string s in Current.MenuFiles)
            {
                path = Path.Combine(di.FullName, s);
                fi = new FileInfo(path);
                if (!fi.Exists)
                    continue;

                using (FileStream fs = fi.OpenRead())
                {
                    try
                    {
                        DiskMenu m = DiskMenu.Load(fs);
                        Current.DiskMenus.Add(m);
                    }
                    catch (Exception ex) { ProjectMessages.Add(ml.errProject.MenuLoadFail, ex); }
                }
            }
            // a recording left out: the menus take their links from the recordings loaded
            if (Current.VideoTracks.Count < Current.VideoTrackFiles.Length)
                DiskMenu.UpdateMenuLinks();
        }

        /// <summary>
        /// Removes the autosave folder with its contents; a missing folder is not an error, and
        /// failures are reported rather than thrown.
        /// </summary>
        public static void DeleteAutosave()
        {
            string dir = Path.Combine(ProjectDirectory, AutosaveName);
            if (!Directory.Exists(dir))
                return;

            try
            {
                Directory.Delete(dir, true);
            }
            catch (Exception ex) { ProjectMessages.Add(ml.errProject.DeleteAutosave, ex); }
        }

        /// <summary>
        /// Writes a copy of the open project into the autosave folder. The folder is created and
        /// emptied, then the recording, each track's current segment and each menu background are
        /// copied into it, and clones pointing at those copies are saved. Current is only borrowed:
        /// its name, recording, tracks and menus are swapped for the copies and restored in the
        /// finally block, even when SaveInternal throws. When the folder cannot be created the user
        /// is asked, and each YES runs the whole autosave again.
        /// </summary>
        public static void DoAutosave()
        {
            string dir = Path.Combine(ProjectDirectory, AutosaveName);

            if (IO.CreateDirectory(dir, false))
            {
                IO.DeleteAll(dir);

                // the copy is written under the autosave's name; the open project takes it, and the
                // copies, only while the copy is written
                var open = new { Current.Name, Current.Recording, Current.VideoTracks, Current.DiskMenus };
                // Starts as the open recording and is replaced by a clone only when its first
                // segment was copied.
                VideoTrack recording = open.Recording;

                if (Current.Recording != null)
                {
                    string recFile = Path.Combine(dir, Path.GetFileName(Current.Recording.FileSegments[0]));
                    try
                    {
                        File.Copy(Current.Recording.FileSegments[0], recFile);
                        VideoTrack recTrack = (VideoTrack)Current.Recording.Clone();
                        recTrack.FileSegments[0] = recFile;
                        recording = recTrack;
                    }
                    catch (Exception ex) { ProjectMessages.Add(ml.errProject.CopyRecording, ex); }
                }

                VideoTrackList newVideoTracks = new VideoTrackList();
                foreach (VideoTrack track in Current.VideoTracks)
                {
                    // Copies the segment at the track's Index; a track whose copy fails is
                    // reported and left out of the autosave entirely.
                    string newFilename = Path.Combine(dir, Path.GetFileName(track.FileSegments[track.Index]));
                    try
                    {
                        File.Copy(track.FileSegments[track.Index], newFilename);
                        VideoTrack newTrack = (VideoTrack)track.Clone();
                        newTrack.FileSegments[newTrack.Index] = newFilename;
                        newVideoTracks.Add(newTrack);
                    }
                    catch (Exception ex) { ProjectMessages.Add(ml.errProject.CopyTrack, ex); }
                }

                List<DiskMenu> newDiskMenus = new List<DiskMenu>();
                foreach (var dm in Current.DiskMenus)
                {
                    // Every menu is cloned; if its background cannot be copied, the clone keeps
                    // the original background path.
                    var newDiskMenu = (DiskMenu)dm.Clone();
                    string bgFile = dm.BackgroundFile;
                    if (bgFile != null)
                    {
                        string newBgFile = Path.Combine(dir, Path.GetFileName(bgFile));
                        try
                        {
                            File.Copy(bgFile, newBgFile);
                            newDiskMenu.BackgroundFile = newBgFile;
                        }
                        catch (Exception ex) { ProjectMessages.Add(ml.errProject.CopyMenuTemplate, ex); }
                    }
                    newDiskMenus.Add(newDiskMenu);
                }

                Current.Name = AutosaveName;
                Current.Recording = recording;
                Current.VideoTracks = newVideoTracks;
                Current.DiskMenus = new MenuList(newDiskMenus);
                try
                {
                    SaveInternal(dir);
                }
                finally
                {
                    Current.Name = open.Name;
                    Current.Recording = open.Recording;
                    Current.VideoTracks = open.VideoTracks;
                    Current.DiskMenus = open.DiskMenus;
                }
            }
            else if (NotificationDialog.ShowAffirmation(ml.errProject.SaveFailed, ml.errProject.SaveFailedBody(dir)) == NotificationDialog.DialogResult.YES)
                DoAutosave();
        }

        /// <summary>
        /// True only when the autosave folder holds the project file, matched case-insensitively,
        /// and that file is not empty; the first matching name decides.
        /// </summary>
        public static bool CheckForAutosave()
        {
            string dir = Path.Combine(ProjectDirectory, AutosaveName);
            if (!Directory.Exists(dir))
                return false;

            FileInfo[] files = (new DirectoryInfo(dir)).GetFiles();
            foreach (FileInfo fi in files)
                if (string.Equals(fi.Name, FilenameStart + FilenameExt, StringComparison.OrdinalIgnoreCase))
                    return fi.Length > 0;

            return false;
        }

        public static void LoadAutosave()
        {
            Load(AutosaveName);
        }

        public static void SaveAs(string projectName)
        {
            Current.Name = projectName;
            Save();
        }

        /// <summary>
        /// Creates the folder named after Current.Name and, on success, writes the project and
        /// deletes the autosave. The selection is cleared whether or not the folder could be made.
        /// </summary>
        public static void Save()
        {
            string dir = Path.Combine(ProjectDirectory, Current.Name);
            if (IO.CreateDirectory(dir))
            {
                SaveInternal(dir);
                DeleteAutosave();
            }
            Context.SelectedRecordings = null;
        }

        public static void AutoSave()
        {
            if (FixedData.AutoBackuping)
                DoAutosave();
        }

        public static void Close()
        {
            ProjectManager.Current = null;
        }

        /// <summary>
        /// An empty or null name returns early: Path.Combine with an empty name yields
        /// ProjectDirectory itself, which the recursive delete would wipe.
        /// </summary>
        public static void Delete(string projectName)
        {
            if (string.IsNullOrEmpty(projectName))
                return;
            DirectoryInfo di = new DirectoryInfo(Path.Combine(ProjectDirectory, projectName));

            di.Delete(true);
        }

        /// <summary>
        /// A null from CreateVideoTrack, when chunks could not be joined, gives an empty list and
        /// adds nothing.
        /// </summary>
        public static VideoTrackList AddVideoTracks(string fileName)
        {
            VideoTrack track = CreateVideoTrack(fileName);
            if (track == null)
                return new VideoTrackList();
            var result = new VideoTrackList(track);

            AddVideoTracks(result);

            return result;
        }

        /// <summary>
        /// A single name takes the one-file path, which skips audio normalization. With several
        /// names, the files become one folder track when the first file's folder is VIDEO_TS, and
        /// otherwise one track each; the array must hold at least one name.
        /// </summary>
        public static VideoTrackList AddVideoTracks(string[] fileNames)
        {
            if (fileNames.Length == 1)
                return AddVideoTracks(fileNames[0]);

            VideoTrackList result = null;

            if (!TryToAddVideoTsFolder(fileNames, out result))
                result = CreateVideoTracks(fileNames);

            NormalizeAudioTracks(result);

            AddVideoTracks(result);
            
            return result;
        }

        /// <summary>
        /// Treats the files as a DVD folder when the first file's directory is named video_ts in
        /// any case. The first file is parsed only for its identifier. The track points at the
        /// folder and gets a fixed 16:9 header, duration and size instead of values read from the
        /// files.
        /// </summary>
        private static bool TryToAddVideoTsFolder(string[] fileNames, out VideoTrackList addedVideoTsTracks)
        {
            var dirName = new DirectoryInfo(Path.GetDirectoryName(fileNames[0]));
            var isVideoTsFolder = dirName.Name.ToLower().Equals("video_ts");

            if (!isVideoTsFolder) { addedVideoTsTracks = null; return false; }

            var trackRequest = new ParseRequest(fileNames[0]);
            trackRequest.Parse();

            var track = new VideoTrack();

            track.FileSegments = new string[] { dirName.FullName, "" };
            track.Currentformat = OutputFormat.TS;
            track.DvdHeaderAR = ml.VideoTrack.Header16_9;
            track.RecordingMetadata = new RecordingMetadata { DvdHeader = new DvdHeader { AR_Str = "16:9" } };
            track.Format = new Format();
            track.Format.Plutostyle = trackRequest.Identifier;

            track.Duration = new DateTimeSpan { Hours = 5 };
            track.FileSize = -1;

            addedVideoTsTracks = new VideoTrackList(track);

            return true;
        }

        private static void ShowTranscodingInfo(VideoTrackList result)
        {
            var transcodingExt = new[] { ".svcd", ".vcd", ".torbenix-ms", ".vob", ".evo", ".mpeg", ".mpg" };

            // Any track with one of these extensions, compared lower-cased, fires the hook once.
            if (result.Any(v => transcodingExt.Contains(v.FileExtension.ToLower())))
            {
                if (ShowTranscodeRecodeInfo != null)
                    ShowTranscodeRecodeInfo();
            }
        }

        /// <summary>
        /// Splits with Ffmpeg, analyses each part when the hook is set, and gives each part chapter
        /// metadata. In the selection the parts replace the track at the end of the list. In the
        /// project they go right after it and the track is then removed, so [A, T, B] with parts T1
        /// and T2 becomes [A, T1, T2, B]; an empty split removes nothing.
        /// </summary>
        public static VideoTrackList DoSplitRecording(VideoTrack track)
        {
            // split recording to chapters
            var result = Ffmpeg.SplitTrack(track);

            result.ForEach(
                delegate(VideoTrack t)
                {
                    if (RunAnalyserQuickStep != null)
                        RunAnalyserQuickStep(t);

                    VideoChapterMetadata.CreateNew(t);
                });

            // appends result to recordings
            if (Context.SelectedRecordings != null && Context.SelectedRecordings.Contains(track))
            {
                Context.SelectedRecordings.Remove(track);
                Context.SelectedRecordings.AddRange(result);
            }

            // add tracks to current project
            Current.VideoTracks.InsertRange(Current.VideoTracks.IndexOf(track) + 1, result);
            if (result.Count > 0)
                Current.VideoTracks.Remove(track); // the parts take the recording's place
            DiskMenu.UpdateMenuLinks();

            return result;
        }

        /// <summary>
        /// FilterRecordings may first drop tracks from the list; only the tracks still in it are
        /// removed from the project, and the merged track is appended at the end.
        /// </summary>
        public static VideoTrack DoMergeRecordings(VideoTrackList tracks)
        {
            FilterRecordings(tracks);

            var track = Ffmpeg.MergeTracks(tracks);

            if (RunAnalyserQuickStep != null)
                RunAnalyserQuickStep(track);
            VideoTrackMetadata.CreateNew(track);

            // remove old recordings
            Current.VideoTracks.RemoveAll(v => tracks.Contains(v));

            // add created tracks
            Current.VideoTracks.Add(track);

            return track;
        }

        /// <summary>
        /// &amp;&amp; binds before ||. A .torbenix-ms file counts when its name starts with "movie"
        /// in any case; a .mp4 file counts only when its list also has more than one track. The
        /// extension is compared exactly as FileExtension gives it.
        /// </summary>
        private static bool CheckIfCamcorderRecordings(VideoTrack track, VideoTrackList sourceTrackList)
        {
            var extTorbenixMs = track.FileExtension.Equals(".torbenix-ms");
            var extMp4 = track.FileExtension.Equals(".mp4");
            var startsWithMovie = track.FileNameWithoutExtension.ToLower().StartsWith("movie");
            var isCamcorderRecording = extTorbenixMs && startsWithMovie || (extMp4 && startsWithMovie && sourceTrackList.Count > 1);

            return isCamcorderRecording;
        }

        private static bool AskForMerge(VideoTrackList tracks)
        {
            return AskForMerge(tracks, false);
        }

        /// <summary>
        /// Fewer than two tracks return false and change nothing. The dialog text prefers the
        /// camcorder wording, then the chapter wording, then the generic one. With neverAsk no
        /// dialog shows: a list of only camcorder recordings merges as NEVER, anything else counts
        /// as NO and nothing merges. Any answer but NO sorts, merges and takes the sources out of
        /// the selection, which must be set; the merged track joins the selection unless the result
        /// is NEVER.
        /// </summary>
        public static bool AskForMerge(VideoTrackList tracks, bool neverAsk)
        {

            if (tracks.Count >= 2)
            {
                var allChapter = true;
                var allCamcorderRecordings = true;
                foreach (var track in tracks)
                {
                    allChapter = allChapter && track.IsChapter;
                    allCamcorderRecordings = allCamcorderRecordings && CheckIfCamcorderRecordings(track, tracks);
                }

                var result = NotificationDialog.DialogResult.YES;

                if (!neverAsk)
                    result = NotificationDialog.ShowAffirmation(ml.MenuMainWindow.MergeDialog_Match,
                         allCamcorderRecordings ? ml.MenuMainWindow.MergeDialog_CamcorderRecordings(tracks.Count) :
                         (allChapter ? ml.MenuMainWindow.MergeDialog_Chapter(tracks.Count) : ml.MenuMainWindow.MergeDialog_Match));
                else
                    result = allCamcorderRecordings ? NotificationDialog.DialogResult.NEVER : NotificationDialog.DialogResult.NO;

                if (result != NotificationDialog.DialogResult.NO)
                {
                    SortRecordings(tracks);
                    var mergeTrack = DoMergeRecordings(tracks);
                    Context.SelectedRecordings.Remove(tracks);
                    if (result != NotificationDialog.DialogResult.NEVER)
                        Context.SelectedRecordings.Add(mergeTrack);
                    DiskMenu.UpdateMenuLinks();
                    return true;
                }

            }
            return false;
        }
        
        /// <summary>
        /// Each recording of the folder made of chunks ("name#n#id#.ts", n from 1: the name ends at
        /// the id), with its chunks in their order; other files are left out.
        /// </summary>
        public static IEnumerable<string[]> GetChunkedRecordings(string folder)
        {
            // Splitting on the separator must give exactly four parts, ending in .ts, with a
            // non-empty digit-only chunk number other than "0". For example "show#2#7#.ts" and
            // "show#1#7#.ts" group as "show#7", ordered 1, 2. A run of digits too large for int
            // makes int.Parse throw.
            return Directory.GetFiles(folder, "*.ts")
                .Select(f => Path.GetFileName(f).Split(MetadataConst.SeparatorChars))
                .Where(f => f.Length == 4 && f[3].Equals(".ts", StringComparison.OrdinalIgnoreCase) && f[1] != "0" && f[1].Length > 0 && f[1].All(char.IsDigit))
                .GroupBy(f => f[0] + MetadataConst.Separator + f[2])
                .Select(g => g.OrderBy(f => int.Parse(f[1])).Select(f => Path.Combine(folder, string.Join(MetadataConst.Separator, f))).ToArray());
        }

        /// <summary>
        /// The file; a chunk of a recording gives its chunks, which are consecutive pieces of one
        /// TS, joined into one file beside them whose chunk number is 0 (no chunk); null, and the
        /// user is told why, when that file cannot be written.
        /// </summary>
        private static string[] FindCorrespondingRecordingFiles(string file)
        {
            // Finds the group that holds the file by full path, case-insensitively; no group, or a
            // group of one chunk, returns the file unchanged.
            string[] chunks = GetChunkedRecordings(Path.GetDirectoryName(Path.GetFullPath(file)))
                .FirstOrDefault(c => c.Contains(Path.GetFullPath(file), StringComparer.OrdinalIgnoreCase));
            if (chunks == null || chunks.Length == 1)
                return new string[] { file };
            // The joined name is the first chunk's name with its number set to 0, e.g.
            // "show#0#7#.ts". GetChunkedRecordings leaves chunk 0 out, so the joined file never
            // becomes part of its own group; File.Create overwrites an earlier joined file.
            string[] f = Path.GetFileName(chunks[0]).Split(MetadataConst.SeparatorChars);
            f[1] = "0";
            string joined = Path.Combine(Path.GetDirectoryName(chunks[0]), string.Join(MetadataConst.Separator, f));
            try
            {
                using (var target = File.Create(joined))
                    foreach (string chunk in chunks)
                        using (var source = File.OpenRead(chunk))
                            source.CopyTo(target);
            }
            catch (Exception ex)
            {
                NotificationDialog.ShowError(ml.errProject.JoinChunks, ml.errProject.JoinChunksBody(joined, ex.Message));
                return null;
            }
            return new string[] { joined };
        }

        /// <summary>
        /// Trims names longer than TRIM_FILENAME_LEN characters and renames a bare "00000.TS"
        /// before chunks are resolved; a null from that step makes this return null. Size and
        /// duration come from the last segment entry of metadata read from the source file when
        /// there is any, and otherwise from MediaInfo. Audio tracks are always read through
        /// MediaInfo, and the analyse file is loaded last.
        /// </summary>
        internal static VideoTrack CreateVideoTrack(string filename)
        {
            var track = new VideoTrack();

            if (Path.GetFileNameWithoutExtension(filename).Length > TRIM_FILENAME_LEN)
            {
              filename = IO.Instance.trimLongFileName(filename);
            } else if (Path.GetFileName(filename).Equals("00000.TS", StringComparison.OrdinalIgnoreCase))
            {
                filename = IO.Instance.renameVCDName(filename);
            }
            track.FileSegments = FindCorrespondingRecordingFiles(filename);
            if (track.FileSegments == null)
                return null;
            // From here on the name is the resolved segment, which may be the joined chunk file.
            filename = track.FileSegments[track.Index];
            track.RecordingMetadata = new RecordingMetadata(track);

            if (track.RecordingMetadata.LoadedFromSourceFile)
            {
                track.FileSize = track.RecordingMetadata.FileSegmentMetadataList.LastOrDefault().FileSizeTo;
                track.Duration = TORBENIX.Generator.CFParser.MetaDataConverter.TicksToDuration(track.RecordingMetadata.FileSegmentMetadataList.LastOrDefault().DurationTo);
                track.DvdHeaderAR = track.RecordingMetadata.DvdHeader.AR_Str.Replace(":", "");
                track.FileHeaderAR = TORBENIX.Generator.CFParser.MetaDataConverter.ToDisplayAspectRatio(track.RecordingMetadata.FileHeader.DisplayAspectRatio);

                track.ProposedFormat = TORBENIX.Generator.CFParser.MetaDataConverter.ToFramesPerSecond(track.RecordingMetadata.FileHeader.FrameRate);
                track.ProposedFormat = FormatConfig.Instance.ProposedFormat;
            }
            else
            {
                track.Format = new Format();
                var mediaInfo = new MediaInfo(filename);

                track.FileSize = mediaInfo.FileSize;
                track.Duration = mediaInfo.Duration;
                track.ProposedFormat = FormatConfig.Instance.ProposedFormat;
                track.DvdHeaderAR = mediaInfo.AR_str.Replace(":", "");
            }
            track.Tracks.AudioTracks = MediaInfo.ReadAudioTracks(filename);
            track.LoadAnalyseFile();

            return track;
        }

        /// <summary>
        /// Sorts in place by clearing and refilling the list, so every holder of the list sees the
        /// new order. When every track has source-file metadata the key is the first segment's name
        /// without extension, and otherwise its full path.
        /// </summary>
        public static void SortRecordings(VideoTrackList tracks)
        {
            var sortedTracks = (tracks.All(t => t.RecordingMetadata != null && t.RecordingMetadata.LoadedFromSourceFile)
                ? tracks.OrderBy(t => Path.GetFileNameWithoutExtension(t.FileSegments[0]))
                : tracks.OrderBy(t => t.FileSegments[0])).ToList();
            tracks.Clear();
            tracks.AddRange(sortedTracks);
        }

        /// <summary>
        /// Acts only when the first segments' extensions are not all the same as the first track's,
        /// compared lower-cased. The error dialog names the first path that differs from the last
        /// one. When the dialog returns true, the paths as large as the first file, the first
        /// included, are taken off the list; if that shortened it, the tracks whose segment at
        /// Index is no longer on it are removed from tracks.
        /// </summary>
        public static void FilterRecordings(VideoTrackList tracks)
        {
            if (!tracks.All(t => Path.GetExtension(t.FileSegments[0].ToLower())
                  .Equals(Path.GetExtension(tracks.FirstOrDefault().FileSegments[0]).ToLower())))
            {
                var tempList = (from track in tracks select track.FileSegments[0]).ToList<string>();
                var s = tempList.Where(a => a != tempList.Last<string>()).FirstOrDefault<string>();
                if (NotificationDialog.ShowError(ml.MenuMainWindow.TitleMerge, ml.MenuMainWindow.TheRecording + s + ml.MenuMainWindow.CantBeMerged + ml.MenuMainWindow.MergeOneFileTypeOnly))
                {
                    var firstFile = new FileInfo(tempList[0]);
                    var sameSizeFiles = tempList.FindAll(delegate(string a)
                    {
                        return new FileInfo(a).Length == firstFile.Length;
                    });
                    foreach (var file in sameSizeFiles)
                    {
                        tempList.Remove(file);
                    }
                    var removedTracks = new List<VideoTrack>();
                    if (tracks.Count != tempList.Count)
                    {
                        foreach (var track in tracks)
                        {
                            if (!tempList.Contains(track.FileSegments[track.Index]))
                            {
                                removedTracks.Add(track);
                            }
                        }
                    }
                    foreach (var track in removedTracks)
                    {
                        tracks.Remove(track);
                    }
                }
            }
        }

    }
}
