/*
 * Cuts each track into TS files through the cut base, collects every output file, and after the
 * last track renames the files and delivers them either to a disk folder or over a network
 * connection. ReadParameter supplies the mode and naming flag, and TracksSetup creates the list
 * that TrackRun fills. A failed connection or a rejected file throws, which Start reports as
 * Failed.
 */
using System.Collections.Generic;
using System.IO;
using StandIns.Receiver;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.Projects;

namespace TORBENIX.Function
{
    /// <summary>
    /// Cuts the tracks into TS files and exports them to a Technisat receiver: onto its disk (the
    /// output folder) or over the network (MediaFileProtocol, to Settings.TechnisatReceiverAddress).
    /// </summary>
    public class FunctionCutTechnisat : FunctionCutBase
    {
        private TechnisatExportMode _mode;

        private List<string> _exportedTsFiles;

        private string _curMfpFile;

        private VideoTrackList _tracks;

        private bool _exportTimeFirst;

        /// <summary>
        /// [3] the export mode; [4] true to name the exported files with the export time first.
        /// </summary>
        protected override bool ReadParameter(params object[] parameter)
        {
            base.ReadParameter(parameter);
            this._mode = (TechnisatExportMode)parameter[3];
            // The fifth entry is optional. When it is missing, the flag is false; when present, it
            // must be a boxed bool.
            this._exportTimeFirst = parameter.Length > 4 && (bool)parameter[4];
            return true;
        }

        protected override bool TracksSetup(VideoTrackList tracks)
        {
            this._showOutputFolderLink = false;
            this._tracks = tracks;
            // A new list per run, so files from an earlier Start are not delivered again.
            this._exportedTsFiles = new List<string>();
            return true;
        }

        protected override bool TrackSetup(VideoTrack track)
        {
            track.ExportFormat = ExportFormats.TS;
            track.SplitMax = Settings.SplitLimit;
            return true;
        }

        protected override bool TrackRun(VideoTrack track)
        {
            this._cutBase.SplitterSelect(track);
            this._cutBase.VideoTracks.Clear();
            this._cutBase.VideoTracks.Add(track);
            if (!this._cutBase.Run())
                return false;
            // Files from all tracks are gathered here; nothing is delivered until TracksDone.
            this._exportedTsFiles.AddRange(track.OutputFiles);
            return true;
        }

        protected override bool TracksDone(VideoTrackList tracks)
        {
            MediaFileProtocol receiver = null;
            // Only NETWORK opens a connection. Any other mode leaves receiver null and stores the
            // files under the output folder.
            if (this._mode == TechnisatExportMode.NETWORK)
            {
                receiver = new MediaFileProtocol();
                if (!receiver.ConnectToReceiver(Settings.TechnisatReceiverAddress))
                    throw new System.ApplicationException("No receiver at " + Settings.TechnisatReceiverAddress);
            }
            foreach (string file in this._exportedTsFiles)
            {
                // With the flag false the prefix is empty, so the name equals the file's own name
                // and the move below is skipped.
                string name = (this._exportTimeFirst ? Util.GenerateTechnisatExportTimestamp() : "") + Path.GetFileName(file);
                this._curMfpFile = Path.Combine(Path.GetDirectoryName(file), name);
                if (this._curMfpFile != file)
                    File.Move(file, this._curMfpFile);
                if (receiver == null)
                    new ReceiverDisk(this._outputBaseFolder).Store(this._curMfpFile, name);
                else if (!receiver.PutRecord(this._curMfpFile))
                    throw new System.ApplicationException("The receiver did not take " + name);
            }
            if (receiver != null)
                receiver.EndConnection();
            // The base skips the folder link, since TracksSetup cleared it, and then calls Cancel.
            return base.TracksDone(tracks);
        }
    }
}
