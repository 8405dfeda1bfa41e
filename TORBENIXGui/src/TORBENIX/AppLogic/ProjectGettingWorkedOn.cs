using System;
using System.Collections.Generic;
using System.Linq;
using TORBENIX.Conversion;
using TORBENIX.Editor;
using TORBENIX.Function;
using TORBENIX.Gui._2Recordings;
using TORBENIX.Projects;

namespace TORBENIX.AppLogic
{
    public enum AreaWorkingOn { All, Cut, Chapter, Errors }

    /// <summary>
    /// The program's state of the definitions: the cut mode, the category of new chapters, and
    /// the recording worked on.
    /// </summary>
    public static class AL
    {
        public static class Init
        {
            public enum CutModes { avisplit, frst }

            /// <summary>
            /// frst cuts areas out of the recording; avisplit splits it by a generated script.
            /// </summary>
            public static CutModes CutMode = CutModes.frst;
            public static string CurrentCategory;
            public static object RuleList;

            private static ProjectGettingWorkedOn workedOn;

            /// <summary>
            /// The definitions of the selected recording (Context.Recording); null while none is.
            /// </summary>
            public static ProjectGettingWorkedOn ProjectGettingWorkedOn
            {
                get
                {
                    VideoTrack recording = Context.Recording;
                    if (recording == null)
                        return null;
                    if (workedOn == null || workedOn.Recording != recording)
                        workedOn = new ProjectGettingWorkedOn(recording);
                    return workedOn;
                }
            }
        }
    }

    /// <summary>
    /// The definitions of a recording: its chapters (in seconds), its cut areas and the errors its
    /// scan found, and which of them the definitions list shows.
    /// </summary>
    public class ProjectGettingWorkedOn
    {
        public ProjectGettingWorkedOn(VideoTrack recording)
        {
            Recording = recording;
            Areas = new DefinitionAreas(recording);
            Errors = new ErrorDefinitions(recording);
        }

        public VideoTrack Recording { get; private set; }
        public DefinitionAreas Areas { get; private set; }
        public ErrorDefinitions Errors { get; private set; }
        public GeneralDefinitions General { get; } = new GeneralDefinitions();

        public List<CutArea> Cuts
        {
            get { return Recording.CutAreas; }
        }

        public ChapterList Chapters
        {
            get { return Recording.Chapters; }
        }

        /// <summary>
        /// The preview player's position in seconds; the start until the player sets it.
        /// </summary>
        public double? PlaybackPosition { get; set; } = 0;

        /// <summary>
        /// The choice of the automatic chapters (ChapterAutoWnd): one every AutoChapterMinutes,
        /// else AutoChapterAmount of equal length, else none; taken only once confirmed.
        /// </summary>
        public int AutoChapterMinutes { get; set; }
        public int AutoChapterAmount { get; set; }
        public bool AutoChapterConfirmed { get; set; }

        private double DurationSeconds
        {
            get { return Recording.Duration == null ? 0 : Recording.Duration.ToTimeSpan().TotalSeconds; }
        }

        /// <summary>
        /// Adds the chapter in the order of the chapters; with the defaults it is kept within the
        /// recording and takes the current category.
        /// </summary>
        public void AddChapterAccordingToDefaults(Chapter chapter, bool applyDefaults)
        {
            if (applyDefaults)
            {
                chapter.LowerLimit = Math.Max(0, chapter.LowerLimit);
                chapter.UpperLimit = Math.Min(DurationSeconds, chapter.UpperLimit);
                chapter.Category = chapter.Category ?? AL.Init.CurrentCategory;
            }
            int index = Chapters.FindIndex(ch => ch.LowerLimit >= chapter.LowerLimit);
            Chapters.Insert(index < 0 ? Chapters.Count : index, chapter);
        }

        /// <summary>
        /// Numbers the chapters again in their order, after one was added or deleted.
        /// </summary>
        public void RenumberChapters()
        {
            for (int i = 0; i < Chapters.Count; i++)
                Chapters[i].Name = "Chapter " + (i + 1);
        }

        public void DeleteAreas(List<BaseArea> areas)
        {
            foreach (BaseArea area in areas)
            {
                Chapters.Remove(area as Chapter);
                Cuts.Remove(area as CutArea);
                Recording.AnalyseInformation.ErrorAreas.Remove(area as ErrorArea);
            }
        }

        /// <summary>
        /// Asks how the chapters are set automatically.
        /// </summary>
        public void DialogNewChapterAutoConfirm()
        {
            var dialog = new ChapterAutoWnd();
            AutoChapterConfirmed = dialog.ShowDialog() == true;
            AutoChapterMinutes = dialog.Minutes;
            AutoChapterAmount = dialog.Amount;
        }

        /// <summary>
        /// Replaces the chapters by those of the confirmed choice.
        /// </summary>
        public void CreateChaptersAutomatically()
        {
            if (!AutoChapterConfirmed)
                return;
            Chapters.Clear();
            double duration = DurationSeconds;
            double length = AutoChapterMinutes > 0 ? AutoChapterMinutes * 60.0 : AutoChapterAmount > 0 ? duration / AutoChapterAmount : 0;
            for (double start = 0; length > 0 && start < duration; start += length)
                Chapters.Add(new Chapter(start, Math.Min(duration, start + length)) { Category = AL.Init.CurrentCategory });
            RenumberChapters();
        }

        /// <summary>
        /// The preview of the cuts (the preview cut function of the one cut; of several, the areas
        /// around them without their cut parts); null without cuts.
        /// </summary>
        public string CreateCutPreview()
        {
            if (Cuts.Count == 0)
                return null;
            if (Cuts.Count > 1)
                return FunctionPreviewCut.CreatePreviewBackground(Recording, Cuts);
            return FunctionPreviewCut.CreatePreviewFile(Recording, new VideoFrameIndexer(Recording), Cuts.First(), Cuts.Last());
        }

        public class DefinitionAreas
        {
            private readonly VideoTrack recording;

            public DefinitionAreas(VideoTrack recording)
            {
                this.recording = recording;
            }

            public AreaWorkingOn AreaWorkingOn { get; set; }

            public List<BaseArea> All
            {
                get { return Chapter.Cast<BaseArea>().Concat(Cut).Concat(Errors).ToList(); }
            }

            public List<CutArea> Cut
            {
                get { return recording.CutAreas; }
            }

            public ChapterList Chapter
            {
                get { return recording.Chapters; }
            }

            public List<ErrorArea> Errors
            {
                get { return recording.AnalyseInformation.ErrorAreas; }
            }
        }

        public class ErrorDefinitions
        {
            private readonly VideoTrack recording;

            public ErrorDefinitions(VideoTrack recording)
            {
                this.recording = recording;
            }

            /// <summary>
            /// Each error not yet converted becomes a cut of the frame it damaged, in an area of
            /// the frames a preview shows around it.
            /// </summary>
            public void Convert()
            {
                var indexer = new VideoFrameIndexer(recording);
                foreach (ErrorArea error in recording.AnalyseInformation.ErrorAreas.Where(er => !er.IsConverted))
                {
                    long frame = indexer.GetFrame(error.Begin);
                    recording.CutAreas.Add(new CutArea(indexer, recording.StartByte, frame - Consts.PREVIEW_CUT_SHOW_FRAMES, frame + 1 + Consts.PREVIEW_CUT_SHOW_FRAMES)
                        { Name = "Cut: " + error.Name, CuttedStart = indexer.GetFramePosition(frame), CuttedEnd = indexer.GetFramePosition(frame + 1) });
                    error.IsConverted = true;
                }
            }
        }

        public class GeneralDefinitions
        {
            /// <summary>
            /// The seek duration in seconds the chapters were last set with.
            /// </summary>
            public string LastSkip { get; set; }
        }
    }
}
