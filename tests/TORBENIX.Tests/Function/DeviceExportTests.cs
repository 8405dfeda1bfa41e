using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIns.Receiver;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.Function;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class DeviceExportTests
    {
        [Fact]
        public void RemovableDrivesWithTheDeviceFoldersAreFoundAndTheCutGoesToTheDevice()
        {
            using (var folder = new ProjectFolder())
            {
                string drives = Directory.CreateDirectory(Path.Combine(folder.Projects, "drives")).FullName;
                Directory.CreateDirectory(Path.Combine(drives, "FOLDER", "RECORDINGS", "TRACKING"));
                Directory.CreateDirectory(Path.Combine(drives, "BACKUPS", "BACKUPS"));
                Directory.CreateDirectory(Path.Combine(drives, "DEVICE_PLUSTV", "PLUSTV", "TRACKING"));
                Directory.CreateDirectory(Path.Combine(drives, "USBSTICK", "RECORDINGS"));
                TORBENIX.Platform.Windows.DriveInfo.RemovableDrivesFolder = drives;
                try
                {
                    Assert.Equal(new[] { DeviceTypes.DEVICE_PLUSTV, DeviceTypes.FOLDER },
                        FunctionCutDevice.DevicesWithExport(new List<int>()).OrderByDescending(d => d));
                }
                finally { TORBENIX.Platform.Windows.DriveInfo.RemovableDrivesFolder = null; }

                ProjectManager.New("P", Project.ProjectType.File);
                ProjectManager.AddVideoTracks(folder.Recording("film.ts"));
                Assert.Equal("OK", Functions.Run(new FunctionCutDevice(), null, folder.Output, "film"));
                Assert.Equal(File.ReadAllBytes(folder.Recordings + "/film.ts"), File.ReadAllBytes(Path.Combine(folder.Output, "film_cut.ts")));
            }
        }

        [Fact]
        public void TechnisatCutGoesOntoTheReceiversDiskOrOverTheNetwork()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                string recording = folder.Recording("film.ts");
                ProjectManager.AddVideoTracks(recording);
                string disk = Path.Combine(folder.Projects, "disk");

                Assert.Equal("OK", Functions.Run(new FunctionCutTechnisat(), null, disk, "film", TechnisatExportMode.DISK, true));
                var stored = Directory.GetFiles(disk).Single();
                Assert.Matches(@"^\d{8}_\d{4}_film_cut\.ts$", Path.GetFileName(stored));
                Assert.Equal(File.ReadAllBytes(recording), File.ReadAllBytes(stored));

                string box = Directory.CreateDirectory(Path.Combine(folder.Projects, "box")).FullName;
                using (var receiver = new ReceiverStandIn(box))
                {
                    MediaFileProtocol.Port = receiver.Port;
                    Settings.TechnisatReceiverAddress = "127.0.0.1";
                    try
                    {
                        Assert.Equal("OK", Functions.Run(new FunctionCutTechnisat(), null, null, "film", TechnisatExportMode.NETWORK));
                    }
                    finally { MediaFileProtocol.Port = 2376; }
                }
                Assert.Equal(File.ReadAllBytes(recording), File.ReadAllBytes(Path.Combine(box, "film_cut.ts")));
            }
        }
    }
}
