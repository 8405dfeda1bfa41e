using System;

namespace TORBENIX.AppLogic
{
    /// <summary>
    /// The messages of the project functions; they go to the crash log with their exception.
    /// </summary>
    public static class ProjectMessages
    {
        public static void Add(string message, Exception ex)
        {
            CrashLog.HandleException(new ApplicationException(message, ex));
        }
    }
}
