/*
 * Checks two device exports. The first finds drives whose folders mark a device, using a
 * redirected folder that stands in for removable drives. The second stores a cut on a receiver's
 * disk under a generated name.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORBENIX.Conversion;
using TORBENIX.Function;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class DeviceExportTests
    {
        [Fact]
        public void RemovableDrivesWithTheDeviceFoldersAreFound()
        {
            using (var folder = new ProjectFolder())
            {
                string drives = Directory.CreateDirectory(Path.Combine(folder.Projects, "drives")).FullName;
                Directory.CreateDirectory(Path.Combine(drives, "FOLDER", "RECORDINGS", "TRACKING"));
                Directory.CreateDirectory(Path.Combine(drives, "BACKUPS", "BACKUPS"));
                Directory.CreateDirectory(Path.Combine(drives, "DEVICE_PLUSTV", "PLUSTV", "TRACKING"));
                Directory.CreateDirectory(Path.Combine(drives, "USBSTICK", "RECORDINGS"));
                // This is a static setting, reset in finally even when the assertion fails, so it
                // does not outlive this test.
                TORBENIX.Platform.Windows.RemovableDrive.RemovableDrivesFolder = drives;
                try
                {
                    // Sorting makes the comparison independent of the order in which the drives
                    // are found.
                    Assert.Equal(new[] { DeviceTypes.DEVICE_PLUSTV, DeviceTypes.FOLDER },
                        FunctionCutDevice.DevicesWithExport(new List<int>()).OrderByDescending(d => d));
                }
                finally { TORBENIX.Platform.Windows.RemovableDrive.RemovableDrivesFolder = null; }
            }
        }

        [Fact]
        public void TechnisatCutGoesOntoTheReceiversDiskUnderADatedName()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                string recording = folder.Recording("film.ts");
                ProjectManager.AddVideoTracks(recording);
                string disk = Path.Combine(folder.Projects, "disk");

                Assert.Equal("OK", Functions.Run(new FunctionCutTechnisat(), null, disk, "film", TechnisatExportMode.DISK, true));
                var stored = Directory.GetFiles(disk).Single();
                // The name must be eight digits, an underscore, four digits, another underscore,
                // then the recording's name followed by _cut.ts.
                Assert.Matches(@"^\d{8}_\d{4}_film_cut\.ts$", Path.GetFileName(stored));
                // With no cut areas, the stored file is a full byte copy of the recording.
                Assert.Equal(File.ReadAllBytes(recording), File.ReadAllBytes(stored));
            }
        }
    }
}
