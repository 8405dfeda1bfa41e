using System;
using System.Collections.Generic;

namespace TORBENIX.Conversion
{
    /// <summary>
    /// The kinds of devices and device folders a recording comes from or goes to. A removable
    /// drive is told by its volume label.
    /// </summary>
    public class DeviceTypes
    {
        public const int NONE = 0;
        public const int FOLDER = 1;
        public const int BACKUPS = 2;
        public const int PLUSTV = 3;
        public const int DEVICE_FOLDER = 11;
        public const int DEVICE_BACKUPS = 12;
        public const int DEVICE_PLUSTV = 13;
        public const int TECHNISAT = 20;
        public const int SONY = 30;

        private static readonly Dictionary<string, int> driveNames = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "FOLDER", FOLDER }, { "BACKUPS", BACKUPS }, { "PLUSTV", PLUSTV },
            { "DEVICE_FOLDER", DEVICE_FOLDER }, { "DEVICE_BACKUPS", DEVICE_BACKUPS }, { "DEVICE_PLUSTV", DEVICE_PLUSTV }
        };

        private static readonly Dictionary<int, string> names = new Dictionary<int, string>
        {
            { TECHNISAT, "Technisat" }, { SONY, "Sony" }
        };

        /// <summary>
        /// The id of a drive by its volume label; 0 when it is no device drive.
        /// </summary>
        public int GetDriveIdFromDriveName(string driveName)
        {
            int id;
            return driveName != null && driveNames.TryGetValue(driveName, out id) ? id : NONE;
        }

        public static string GetName(int deviceType)
        {
            string name;
            return names.TryGetValue(deviceType, out name) ? name : "";
        }
    }

    /// <summary>
    /// The device the program works with.
    /// </summary>
    public class VideoInterface
    {
        private static readonly VideoInterface instance = new VideoInterface();

        public static VideoInterface GetInstance()
        {
            return instance;
        }

        public int DeviceType { get; set; } = DeviceTypes.TECHNISAT;

        public CustomDeviceManager CustomDeviceManager { get; } = new CustomDeviceManager();
    }

    public class CustomDeviceManager
    {
        public DeviceTypes DeviceTypes { get; } = new DeviceTypes();
    }

    /// <summary>
    /// A device's folder that a function reads from or writes to.
    /// </summary>
    public class DeviceHandling
    {
        public DeviceHandling(int deviceType, string folder, DeviceHandling parent)
        {
            DeviceType = deviceType;
            Folder = folder;
        }

        public int DeviceType { get; private set; }
        public string Folder { get; private set; }

        public string DeviceName
        {
            get { return DeviceTypes.GetName(DeviceType); }
        }

        /// <summary>
        /// Free bytes on the drive of the folder.
        /// </summary>
        public long DeviceFreeSpace
        {
            get { return new System.IO.DriveInfo(System.IO.Path.GetPathRoot(System.IO.Path.GetFullPath(Folder))).AvailableFreeSpace; }
        }
    }
}
