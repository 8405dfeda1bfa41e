using System;
using System.IO;
using System.Linq;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
using TORBENIX.Projects;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace TORBENIX.Gui._2Recordings
{
    /// <summary>
    /// What the preview of the recordings step hands to its player (the selected recording, or
    /// the preview of its cuts, the position in seconds, play, pause and the steps) and what it
    /// reads from it: the times of the original and of the cut recording, and the screenshot.
    /// </summary>
    public class PreviewPlayer
    {
        public PreviewPlayer(MediaUriPlayer player)
        {
            Player = player;
        }

        public MediaUriPlayer Player { get; private set; }

        /// <summary>
        /// The recording loaded, also while the preview of its cuts plays; none for another file.
        /// </summary>
        public VideoTrack Recording { get; private set; }

        /// <summary>
        /// Set while the preview of the cuts plays in place of the recording.
        /// </summary>
        public bool InPreviewMode { get; private set; }

        public string File
        {
            get { return Player.Source == null ? null : Player.Source.LocalPath; }
        }

        public double Duration
        {
            get { return Player.Duration.TotalSeconds; }
        }

        /// <summary>
        /// The player's position in seconds; what is set is told to the definitions.
        /// </summary>
        public double Position
        {
            get { return Player.Position.TotalSeconds; }
            set
            {
                Player.Position = TimeSpan.FromSeconds(Math.Max(0, value));
                StorePosition();
            }
        }

        /// <summary>
        /// The position in the original recording; none while the preview of the cuts plays.
        /// </summary>
        public double? OriginalPosition
        {
            get { return InPreviewMode ? (double?)null : Position; }
        }

        /// <summary>
        /// The position in the cut recording: the position less the parts of the cuts before it
        /// (their bytes in the seconds of the file); in the preview of the cuts, its position.
        /// </summary>
        public double CutPosition
        {
            get
            {
                double position = Position;
                if (InPreviewMode || Recording == null)
                    return position;
                double secondsPerByte = Duration / new FileInfo(File).Length;
                return position - Recording.CutAreas.Sum(area =>
                    Math.Max(0, Math.Min(position, area.GetCuttedEnd() * secondsPerByte) - area.GetCuttedStart() * secondsPerByte));
            }
        }

        /// <summary>
        /// Loads the recording (none when null) at its start, paused, unless it is loaded already.
        /// </summary>
        public void Load(VideoTrack recording)
        {
            if (recording != null && recording == Recording && !InPreviewMode)
                return;
            Recording = recording;
            Open(recording == null ? null : recording.VideoFilename, false);
        }

        /// <summary>
        /// Plays the preview of the cuts of the recording worked on; false when it has no cuts.
        /// </summary>
        public bool LoadCutPreview()
        {
            ProjectGettingWorkedOn definitions = AL.Init.ProjectGettingWorkedOn;
            string file = definitions == null ? null : definitions.CreateCutPreview();
            if (file == null)
                return false;
            Recording = definitions.Recording;
            Open(file, true);
            Player.Play();
            return true;
        }

        /// <summary>
        /// Plays another file from its start.
        /// </summary>
        public void Play(string file)
        {
            Recording = null;
            Open(file, false);
            Player.Play();
        }

        public void PlayPause()
        {
            if (Player.IsPlaying)
                Pause();
            else
                Player.Play();
        }

        public void Pause()
        {
            Player.Pause();
            StorePosition();
        }

        /// <summary>
        /// Pauses and moves by the frames (back when negative), at the recording's frame rate.
        /// </summary>
        public void Step(int frames)
        {
            Pause();
            double rate = Recording == null || Recording.FormatMainMpegFrameRate <= 0 ? (int)FramesPerSecond.FPS_PAL : Recording.FormatMainMpegFrameRate;
            Position += frames / rate;
        }

        /// <summary>
        /// The frame at the position, as the open project's next screenshot.
        /// </summary>
        public string SaveScreenshot()
        {
            return ProjectManager.SaveScreenshot(ProjectManager.Current, File, Position);
        }

        /// <summary>
        /// The definitions of the recording loaded keep its position in the original.
        /// </summary>
        public void StorePosition()
        {
            ProjectGettingWorkedOn definitions = AL.Init.ProjectGettingWorkedOn;
            if (definitions != null && definitions.Recording == Recording)
                definitions.PlaybackPosition = OriginalPosition;
        }

        private void Open(string file, bool preview)
        {
            InPreviewMode = preview;
            Player.Open(file == null ? null : new Uri(Path.GetFullPath(file)));
            StorePosition();
        }
    }
}
