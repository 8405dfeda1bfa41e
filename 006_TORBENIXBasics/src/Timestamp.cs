using System;

namespace TORBENIX.Basics
{
    /// <summary>
    /// A point in time; the difference of two is in seconds.
    /// </summary>
    public struct Timestamp
    {
        public DateTime Time;

        public static Timestamp Now { get { return new Timestamp { Time = DateTime.Now }; } }

        public static float operator -(Timestamp a, Timestamp b)
        {
            return (float)(a.Time - b.Time).TotalSeconds;
        }
    }
}
