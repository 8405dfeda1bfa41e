using TORBENIX.Basics;

namespace TORBENIX.GuiBasics
{
    /// <summary>
    /// The GUI's trace, written to the program's log.
    /// </summary>
    public static class Alerts
    {
        public static void trace(string message)
        {
            Messages.logger.Info(message);
        }

        /// <summary>
        /// A trace line that stands out: a result the user sees.
        /// </summary>
        public static void ytrace(string message)
        {
            Messages.logger.Info(message);
        }

        public static void debugTrace(string message)
        {
            Messages.logger.Debug(message);
        }
    }
}
