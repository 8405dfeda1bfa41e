using System;
using TORBENIX.Basics;

namespace TORBENIX.AppLogic
{
    /// <summary>
    /// The job that the process page shows: its id in the Scheduler, when the page was shown, and
    /// the finish sound that the page started.
    /// </summary>
    public static class ProcessPage
    {
        public static int JobId { get; set; }
        public static DateTime ShownTime { get; set; }
        public static Sound Sound { get; set; }
    }
}
