using TORBENIX.Conversion;

namespace TORBENIX.AppLogic
{
    /// <summary>
    /// The device that the functions write to: the output folder.
    /// </summary>
    public class DevicesManager
    {
        private static readonly DevicesManager instance = new DevicesManager();

        public static DevicesManager GetInstance()
        {
            return instance;
        }

        public Device ActiveDevice()
        {
            return new Device(Settings.OutputFolder);
        }
    }

    public class Device
    {
        private readonly string root;

        public Device(string root)
        {
            this.root = root;
        }

        public string GetRootPath()
        {
            return root;
        }
    }

    public static class AppManager
    {
        /// <summary>
        /// Frames that a preview shows before and after a cut: 10 seconds at 25 frames.
        /// </summary>
        public static long GetVideoPreBlockSize()
        {
            return 250;
        }
    }
}
