using System;
using System.Collections.Generic;
using TORBENIX.Projects;

// The timeline, the media switcher and the timeline's player belong to the larger program, which
// this one does not hold: each class here keeps the state its callers set and read, and nothing
// is shown or rendered.
namespace TORBENIX.ProcessVideo
{
    public static class TimelineGui
    {
        public static bool InitTimeline;
        public static bool ButtonsEnabled = true;
        public static int CurrentPosition;

        /// <summary>
        /// The timed events of the timeline: time (ms), render event, action.
        /// </summary>
        public static readonly List<Tuple<uint, string, Action>> RenderEvents = new List<Tuple<uint, string, Action>>();

        public static void RefreshTotalTimeText() { }

        public static void RefreshWholeTimelineWithNewThumbnails(object owner) { }

        public static void RefreshTimelineIfVisible(object owner) { }

        public static void EnableButtons(bool enabled)
        {
            ButtonsEnabled = enabled;
        }

        public static void CurrentPositionHasChanged(int position, bool refresh)
        {
            CurrentPosition = position;
        }
    }

    public static class TimelineModes
    {
        public enum eModes { ChapterEdit }

        private static readonly HashSet<eModes> states = new HashSet<eModes>();

        public static bool HasState(eModes mode)
        {
            return states.Contains(mode);
        }

        public static void ToggleProperty(eModes mode)
        {
            if (!states.Remove(mode))
                states.Add(mode);
        }
    }

    public static class MediaSwitcher
    {
        public enum eSource { Antenna, Main, Preview, NoSource }

        public static eSource CurrentSource = eSource.Main;
        public static bool LastWasTimeline;

        public static void TrySetTimelineSourceForCurrentTrack()
        {
            CurrentSource = eSource.Main;
            LastWasTimeline = true;
        }
    }

    /// <summary>
    /// The timeline's player of a recording: its analysis marks the recording analysed.
    /// </summary>
    public class TimelineFormBase
    {
        public static TimelineFormBase ActiveTimelineForm;

        private readonly VideoTrack track;

        public TimelineFormBase(VideoTrack track)
        {
            this.track = track;
            RenderSource = track.VideoFilename;
        }

        public string RenderSource { get; private set; }
        public Decoder RenderDecompressor { get; set; }

        public void Analyse()
        {
            track.AnalyseInformation.AnalyseProgress = 100;
        }

        public void ClosePlayer()
        {
            RenderDecompressor = null;
        }
    }

    public class Decoder
    {
        public enum SourceState { Closed, Opened }

        public Decoder(string source)
        {
            Source = source;
            State = SourceState.Opened;
        }

        public string Source { get; private set; }
        public bool UseBuffering { get; set; }
        public SourceState State { get; private set; }
    }
}
