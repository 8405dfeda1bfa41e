using TORBENIX.Basics;

namespace TORBENIX.Gui._0BaseGuis
{
    /// <summary>
    /// Keeps a trail of the steps taken in the log (debug builds).
    /// </summary>
    public class NavigationMgr
    {
        public static readonly NavigationMgr Instance = new NavigationMgr();

        public void AddMark(string mark)
        {
            Messages.logger.Info("Navigation: " + mark);
        }
    }
}
