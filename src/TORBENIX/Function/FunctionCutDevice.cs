/*
 * Cuts tracks for export to a device and finds removable drives prepared for export. ReadParameter
 * adds device handling on the output folder, and TrackSetup compares that device's free space with
 * twice the track size. TrackRun then runs the cut base on one track at a time. DevicesWithExport
 * is static and separate from the cut: it keeps only drives whose label maps to a device id and
 * whose base folder exists, and for the listed folder types it also requires the tracking folder.
 */
using System;
using System.Collections.Generic;
using TORBENIX.Projects;
using TORBENIX.Conversion;
using TORBENIX.AppLogic;
using TORBENIX.Platform.Windows;
using TORBENIX.Basics;
using TORBENIX.Function.Properties;

namespace TORBENIX.Function
{
    public class FunctionCutDevice : FunctionCutBase
    {
        protected override bool ReadParameter(params object[] parameter)
        {
            base.ReadParameter(parameter);
            // base.ReadParameter must run first, since the handling is built on the
            // _outputBaseFolder read there.
            this._handling = new DeviceHandling(VideoInterface.GetInstance().DeviceType, this._outputBaseFolder, null);

            return true;
        }

        protected override bool TracksSetup(VideoTrackList tracks)
        {
            base.TracksSetup(tracks);

            this._showOutputFolderLink = false;

            // Start ignores this result, so an active split only skips the Reset and the tracks
            // still run.
            if (FunctionSplit.Active)
                return false;
            else
                FunctionSplit.Reset();

            return true;
        }

        protected override bool TrackSetup(VideoTrack track)
        {
            // Prepare
            track.SplitMax = 1073741824;

            // The default split size set above is 1024*1024*1024 bytes. With split active, it is
            // replaced by what TrySetSplitMax derives from the area size setting, the areas per
            // track and the file size.
            if (FunctionSplit.Active)
            {
                track.SplitMax = FunctionSplit.TrySetSplitMax(
                    Settings.TechnisatMaxAreaSizeInMb,
                    Settings.TechnisatMaxAreasPerTrack,
                    track.FileSize
                );

                DebugEx.WriteLine(String.Format("FunctionCutDevice.TrackSetup(): SplitMax is {0} {1}", track.SplitMax, track.FileSize));

                return true;
            }

            // Wenn die Datei zu gross und ohne Splitting ist: Dann bitte im DVD Folder aufteilen
            if (track.FileSize*2 > this._handling.DeviceFreeSpace)
            {
                // Example: a 3000 MB file against 5000 MB free gives 6000 > 5000, so the track's
                // file name is moved under the output folder.
                track.VideoFilename = FileEx.GetOutputFilename(track, this._outputBaseFolder, this._filename, null, null, null);
            }

            return true;
        }

        protected override bool TrackRun(VideoTrack track)
        {
            // Cut/Split it
            // Select Splitter
            this._cutBase.SplitterSelect(track);

            this._cutBase.VideoTracks.Clear();

            this._cutBase.VideoTracks.Add(track);

            if (!this._cutBase.Run())
                return false; ;

            return true;
        }
        
        public FunctionCutDevice()
        {
        }

        /// <summary>
        /// Erstellt eine Liste aller angeschlossenen TECHNISAT-Geraete
        /// </summary>
        public static List<int> DevicesWithExport(List<int> checkDevices)
        {
            // Devices List
            // Alle Geraete falls mehrere formatiert werden
            List<RemovableDrive> driveInfoList = RemovableDrive.GetRemovableDrives();

            // No drives at all yields null, while drives of which none qualify yield an empty
            // list, so callers must handle both.
            if (driveInfoList == null || driveInfoList.Count == 0)
                return null;

            // Make selection List
            List<int> readyDevicesWithExport = new List<int>();

            // List of all drives with important folders for devs
            foreach (RemovableDrive driveInfo in driveInfoList)
            {
                string driveName = driveInfo.VolumeLabel;

                int driveId = VideoInterface.GetInstance().CustomDeviceManager.DeviceTypes.GetDriveIdFromDriveName(driveName);

                // A label that maps to no device id gives 0, and the drive is skipped.
                if (driveId == 0)
                    continue;

                // Other checks...
                string removableBaseFolder = RemovableDrive.GetBaseFolderFromDrive(driveId);
                
                // Correction of formatting for windows 7
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    // From OS major version 6 on, device folder and backup ids on non-fixed drives
                    // take their base folder from the cluster size correction.
                    switch (driveId)
                    {
                        case DeviceTypes.DEVICE_FOLDER:
                        case DeviceTypes.DEVICE_BACKUPS:
                            // Only on external drives
                            if (driveInfo.DriveType != System.IO.DriveType.Fixed)
                            {
                                // Correct cluster size if needed...
                                removableBaseFolder = RemovableDrive.ChangeClusterSizeInFormatProcess(removableBaseFolder);
                            }
                            break;
                    }
                }

                DebugEx.WriteLine(String.Format(Resources.CheckingDeviceFolder, removableBaseFolder, driveId));

                // Checks...
                if (!driveInfo.IsReady || !driveInfo.IsDir(removableBaseFolder))
                    continue;

                // Now these stuff there?
                switch (driveId)
                {
                    case DeviceTypes.FOLDER:
                    case DeviceTypes.BACKUPS:
                    case DeviceTypes.PLUSTV:
                    case DeviceTypes.DEVICE_FOLDER:
                    case DeviceTypes.DEVICE_BACKUPS:
                    case DeviceTypes.DEVICE_PLUSTV:

                        DebugEx.WriteLine(String.Format(Resources.CheckingFoldersIn, removableBaseFolder));

                        string tempCheckDir = String.Format("{0}\\{1}", removableBaseFolder, Consts.TRACKING_DIR_NAME);

                        // This continue applies to the foreach, not to the switch, so the drive is
                        // dropped. Ids not listed in the switch are added without this check.
                        if (!driveInfo.IsDir(tempCheckDir))
                            continue;
                       
                        break;
                }

                readyDevicesWithExport.Add(driveId);
            }

            // Return found devices
            return readyDevicesWithExport;
        }

        /// <summary>
        /// Returns 0 for every call.
        /// </summary>
        public static int SelectDeviceForExport()
        {
            return 0;
        }
    }
}
