using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORBENIX.Conversion;

namespace TORBENIX.Platform.Windows
{
    /// <summary>
    /// A removable drive. The drives come from the framework; when RemovableDrivesFolder is set,
    /// each folder in it is taken as a removable drive whose volume label is the folder's name.
    /// </summary>
    public class RemovableDrive
    {
        public static string RemovableDrivesFolder;

        private readonly string root;

        private RemovableDrive(string root, string volumeLabel, System.IO.DriveType driveType, bool isReady)
        {
            this.root = root;
            VolumeLabel = volumeLabel;
            DriveType = driveType;
            IsReady = isReady;
        }

        public string VolumeLabel { get; private set; }
        public System.IO.DriveType DriveType { get; private set; }
        public bool IsReady { get; private set; }

        public static List<RemovableDrive> GetRemovableDrives()
        {
            if (!string.IsNullOrEmpty(RemovableDrivesFolder))
                return Directory.GetDirectories(RemovableDrivesFolder)
                    .Select(d => new RemovableDrive(d, Path.GetFileName(d), System.IO.DriveType.Removable, true)).ToList();
            return System.IO.DriveInfo.GetDrives().Where(d => d.DriveType == System.IO.DriveType.Removable)
                .Select(d => new RemovableDrive(d.RootDirectory.FullName, d.IsReady ? d.VolumeLabel : "", d.DriveType, d.IsReady)).ToList();
        }

        /// <summary>
        /// The folder, relative to the drive's root, that a device of this id keeps its recordings in.
        /// </summary>
        public static string GetBaseFolderFromDrive(int driveId)
        {
            switch (driveId)
            {
                case DeviceTypes.BACKUPS:
                case DeviceTypes.DEVICE_BACKUPS:
                    return "BACKUPS";
                case DeviceTypes.PLUSTV:
                case DeviceTypes.DEVICE_PLUSTV:
                    return "PLUSTV";
                default:
                    return "RECORDINGS";
            }
        }

        /// <summary>
        /// The folder to use once the drive's cluster size suits large recordings; the cluster
        /// size is set when the drive is formatted, so the folder stays the same.
        /// </summary>
        public static string ChangeClusterSizeInFormatProcess(string baseFolder)
        {
            return baseFolder;
        }

        public bool IsDir(string path)
        {
            return Directory.Exists(Path.Combine(root, path.Replace('\\', Path.DirectorySeparatorChar)));
        }
    }
}
