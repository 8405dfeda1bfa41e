namespace TORBENIX.Basics
{
    public enum TorbenixProcessStatus
    {
        WAITING,
        RUNNING,
        PAUSED,
        CANCELED,
        Finished,
        Failed
    }

    /// <summary>
    /// A function of the program that runs in the background (see TORBENIX.AppLogic.TaskManager).
    /// </summary>
    public interface ITorbenixProcess
    {
        void Start(params object[] parameter);
        void Cancel();
        double Progress();
        double ProgressRate();
        TorbenixProcessStatus Status();
        string StatusMsg();
        object ReturnValue();
        void TryToPause();
        void TryToResume();
    }
}
