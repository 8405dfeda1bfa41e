using TORBENIX.Basics;

namespace TORBENIX.AppLogic._0Basics._4Various
{
    /// <summary>
    /// Writes to the program's log with a severity level.
    /// </summary>
    public static class tlr
    {
        public static void Log(string message, int level)
        {
            Messages.logger.Info("[" + level + "] " + message);
        }
    }
}
