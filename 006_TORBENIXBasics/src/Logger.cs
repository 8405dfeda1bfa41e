namespace TORBENIX.Basics
{
    /// <summary>The program's log; debug lines go to the debug output.</summary>
    public class Logger
    {
        public static Logger Instance { get; } = new Logger();

        public void Debug(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }
    }
}
