/*
 * Holds a duration as separate hour, minute, second and millisecond fields and converts it to and
 * from TimeSpan; Hours is not capped at 24, so long spans keep all their time in it.
 */
using System;

namespace TORBENIX.Basics
{
    /// <summary>
    /// A duration in hours, minutes, seconds and milliseconds.
    /// </summary>
    [Serializable]
    public class DateTimeSpan
    {
        public int Hours { get; set; }
        public int Minutes { get; set; }
        public int Seconds { get; set; }
        public int Milliseconds { get; set; }

        public TimeSpan ToTimeSpan()
        {
            return new TimeSpan(0, Hours, Minutes, Seconds, Milliseconds);
        }

        public static DateTimeSpan FromTimeSpan(TimeSpan span)
        {
            // Truncated TotalHours folds whole days into Hours: 1 day 2 h 5 min gives Hours 26,
            // Minutes 5, and ToTimeSpan turns that back into the same span.
            return new DateTimeSpan { Hours = (int)span.TotalHours, Minutes = span.Minutes, Seconds = span.Seconds, Milliseconds = span.Milliseconds };
        }

        public override string ToString()
        {
            return string.Format("{0:00}:{1:00}:{2:00}.{3:000}", Hours, Minutes, Seconds, Milliseconds);
        }
    }
}
