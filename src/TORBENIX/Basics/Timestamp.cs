using System;

namespace TORBENIX.Basics
{
    /// <summary>
    /// A point in time, or a position on a recording's timeline, in ticks of 100 ns; the
    /// difference of two is in seconds.
    /// </summary>
    [Serializable]
    public struct Timestamp
    {
        public long Ticks;

        public static Timestamp Now { get { return new Timestamp { Ticks = DateTime.Now.Ticks }; } }

        public static float operator -(Timestamp a, Timestamp b)
        {
            return (float)TimeSpan.FromTicks(a.Ticks - b.Ticks).TotalSeconds;
        }
    }
}
