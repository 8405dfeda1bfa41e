namespace TORBENIX.Basics
{
    /// <summary>
    /// A position in a recording together with its time (see Playback.Streams.SegmentInfo).
    /// </summary>
    public struct PositionStamp
    {
    }
}
