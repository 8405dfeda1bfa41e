namespace TORBENIX.Timeline
{
    /// <summary>
    /// The recording the timeline of the larger program plays (see TORBENIX.ProcessVideo): the
    /// index of its media, and of its track.
    /// </summary>
    public static class TimelineProperties
    {
        public static int CurrentMediaIndex = -1;
        public static int ActualTrackIndex = -1;
    }
}
