using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.Function;
using TORBENIX.Projects;
using ExportType = TORBENIX.Basics.Util.ExportType;

namespace TORBENIX.Authoring
{
    /// <summary>
    /// The program's export queue. It runs an export's steps one after another, through the
    /// runner, on the open project's recordings and their cut lists, into the output folder of the
    /// preferences; the export page and the process page read its steps, warnings and results.
    /// </summary>
    public class DiskBurner : ITorbenixProcess
    {
        private static readonly DiskBurner instance = new DiskBurner();

        private ITorbenixProcess current;
        private string status;

        public static DiskBurner Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The steps of the export that runs, or ran last.
        /// </summary>
        public List<ExportSettings> ExportSettings { get; private set; } = new List<ExportSettings>();

        /// <summary>
        /// The step that runs now.
        /// </summary>
        public ExportSettings ActiveExportSettings { get; private set; }

        public List<string> Warning { get; } = new List<string>();

        /// <summary>
        /// One line a step: "Success: ..." for a step done, else what went wrong.
        /// </summary>
        public List<string> Result { get; } = new List<string>();

        /// <summary>
        /// The runner's ticket of the export (null before the first).
        /// </summary>
        public SchedulerTicket Ticket { get; private set; }

        /// <summary>
        /// The folder in which the steps of the running export hand their files on to the next
        /// (the disc exports'), removed when the export ends.
        /// </summary>
        internal string WorkFolder { get; private set; }

        public bool IsExporting
        {
            get { return Ticket != null && !Ticket.Wait(0); }
        }

        /// <summary>
        /// Starts the steps of the task list, then the settings given, as one export.
        /// </summary>
        public void Start(BackgroundTaskList tasks, params ExportSettings[] settings)
        {
            if (IsExporting)
                throw new InvalidOperationException("An export is running already.");
            ExportSettings = tasks.Settings.Concat(settings).ToList();
            foreach (var step in ExportSettings)
                step.Active = true;
            Warning.Clear();
            Result.Clear();
            Ticket = TaskManager.Start("Export", this, SchedulerPrio.CUSTOM_MID1);
            Scheduler.OpenProcessUserControl(Ticket);
        }

        /// <summary>
        /// Runs a saved quick export: the export of its type, with its options.
        /// </summary>
        public void Start(QuickExportSetting quick)
        {
            var type = (ExportType)Enum.Parse(typeof(ExportType), quick.Type);
            bool compress = type == ExportType.HdDisk ? quick.UseCompressHd : quick.UseCompressSd;
            int size = compress ? DiskUtil.CompressSizesMb[0] : 0;
            var profile = quick.RecodeProf == null ? null : SettingsManagerRecode.RecodeSettingsDict[quick.RecodeProf].Profiles[0];
            switch (type)
            {
                case ExportType.Recode:
                    Start(new BackgroundTaskList(), new RecodeSettings(false, false, profile, false));
                    break;
                case ExportType.HdDisk:
                    Start(new BackgroundTaskList(), new BDOnDiskExportSettings(false, false, false, compress),
                        new BDOnDiskExportSettings(quick.CreateIso, quick.WriteDisk, true, compress));
                    break;
                case ExportType.SdDisk:
                    Start(new BackgroundTaskList(new ProTools.MenuPictures(), new ProTools.MenuVideos()),
                        new DvdOnDiskExportSettings(false, false, false, quick.UseTrueCover, size, profile, false, type),
                        new DvdOnDiskExportSettings(quick.CreateIso, quick.WriteDisk, true, quick.UseTrueCover, size, profile, true, type));
                    break;
                default:
                    Start(new BackgroundTaskList(), new M2tsExportSettings(false, false, size, AuthoringSmoothnessFactor.SmoothnessFactor, false, type, quick.SplitSize));
                    break;
            }
        }

        /// <summary>
        /// Cancels the running export through the runner.
        /// </summary>
        public void Stop()
        {
            if (IsExporting)
                Ticket.Cancel();
        }

        void ITorbenixProcess.Start(params object[] parameter)
        {
            status = "OK";
            ActiveExportSettings = null;
            try
            {
                WorkFolder = Path.Combine(Settings.WorkFolder(new ProgramPreferences().AuthoringFolder, Settings.OutputFolder), "TORBENIX-export-" + Guid.NewGuid().ToString("N"));
                if (ExportSettings.Any(s => s.UsesRecordings) && (ProjectManager.Current == null || ProjectManager.Current.VideoTracks.Count == 0))
                    throw new ApplicationException("There is nothing to export: open a project with recordings first.");
                if (string.IsNullOrEmpty(new ProgramPreferences().OutputFolder))
                    Warning.Add("Warning: no output folder is set in the preferences; the export goes to " + Settings.OutputFolder);
                foreach (var step in ExportSettings)
                {
                    ActiveExportSettings = step;
                    step.Active = false;
                    step.Visible = true;
                    step.Run(this, Settings.OutputFolder);
                    step.ProgressPercent.Progress = 1;
                    Result.Add("Success: " + step.InfoText);
                }
            }
            catch (Exception e)
            {
                status = Ticket.Status == TorbenixProcessStatus.CANCELED ? "Export stopped" : e.Message;
                Result.Add(status);
            }
            if (Directory.Exists(WorkFolder))
                Directory.Delete(WorkFolder, true);
            ActiveExportSettings = null;
        }

        /// <summary>
        /// Cuts copies of the recordings with the function, the first written under the name given,
        /// the others under their own, into the function's output folder, or into a folder of its own when cutApart (for
        /// a function that takes the cut further). The output goes into the folder, or, when the
        /// step compresses, into a folder of its own that is then compressed into the folder. The
        /// function is given the step's progress, its output folder and the further parameters.
        /// Returns the copies, with the files the cut made.
        /// </summary>
        internal VideoTrackList Cut(ExportSettings step, FunctionBase cut, ExportFormats format, string folder, bool cutApart, string name, params object[] more)
        {
            string work = Path.Combine(Settings.WorkFolder(new ProgramPreferences().TempAuthoringFolder), "TORBENIX-export-" + Guid.NewGuid().ToString("N"));
            bool compress = step.CompressSize > 0 && folder != null;
            string output = compress ? Path.Combine(work, "compress") : folder;
            string cutFolder = cutApart ? work : output;
            var tracks = new VideoTrackList(ProjectManager.Current.VideoTracks.Select(t => (VideoTrack)t.Clone()));
            try
            {
                foreach (var track in tracks)
                {
                    track.ExportFormat = format;
                    track.VideoFilename = name != null && track == tracks[0] ? Path.Combine(cutFolder, name) : FileEx.GetOutputFilename(track, cutFolder, null, null, null, "_cut");
                }
                cut._cutBase = new CutBase(tracks);
                Run(cut, new object[] { step.ProgressPercent, output, null }.Concat(more).ToArray());
                if (compress)
                    Run(new TORBENIX.Function.FunctionCompressDvd(), output, folder, step.CompressSize);
            }
            finally
            {
                if (Directory.Exists(work))
                    Directory.Delete(work, true);
            }
            return tracks;
        }

        /// <summary>
        /// Runs the function on this thread, the runner's; throws with its status when it fails.
        /// </summary>
        internal void Run(ITorbenixProcess function, params object[] parameters)
        {
            current = function;
            if (!SchedulerTicket.WaitIfPaused())
                throw new OperationCanceledException();
            function.Start(parameters);
            if (function.StatusMsg() != "OK")
                throw new ApplicationException(function.GetType().Name + ": " + function.StatusMsg().Split('\n')[0].Trim());
        }

        void ITorbenixProcess.Cancel()
        {
            if (current != null)
                current.Cancel();
        }

        public double Progress()
        {
            return ExportSettings.Count == 0 ? 0 : ExportSettings.Average(s => s.ProgressPercent.Progress);
        }

        public double ProgressRate()
        {
            return 1;
        }

        TorbenixProcessStatus ITorbenixProcess.Status()
        {
            return Ticket.Status;
        }

        public string StatusMsg()
        {
            return status;
        }

        public object ReturnValue()
        {
            return null;
        }

        public void TryToPause()
        {
            if (current != null)
                current.TryToPause();
        }

        public void TryToResume()
        {
            if (current != null)
                current.TryToResume();
        }
    }
}
