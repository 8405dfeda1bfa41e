/*
 * Sends a report string to each Event subscriber in turn and unsubscribes any handler that throws
 * ObjectDisposedException or InvalidOperationException; any other exception reaches the caller and
 * skips the remaining handlers.
 */
using System;

namespace TORBENIX.AppLogic
{
    /// <summary>
    /// Reports of the program's background jobs to the windows that listen.
    /// </summary>
    public static class JobEvents
    {
        public const string NewEvent = "NEW-EVENT";

        public static event JobEventListener.ReportFunction Event;

        public static void Report(string arg)
        {
            // Taken into a local, so the null check and the loop see the same list of handlers.
            var handlers = Event;
            if (handlers == null)
                return;
            foreach (JobEventListener.ReportFunction handler in handlers.GetInvocationList())
            {
                try { handler(arg); }
                catch (ObjectDisposedException) { Event -= handler; }
                catch (InvalidOperationException) { Event -= handler; }
            }
        }
    }
}
