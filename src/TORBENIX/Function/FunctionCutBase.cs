/*
 * Base for the cut functions. It reads the progress interface, output folder and file name, and
 * supplies RenameOutputFile, which moves a finished output to its final name. Subclasses set
 * _showOutputFolderLink in TracksSetup, and TracksDone reads it.
 */
using TORBENIX.Projects;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.AppLogic;

namespace TORBENIX.Function
{
    public class FunctionCutBase : FunctionBase
    {
        /// <summary>
        /// Output-Folder als Base
        /// </summary>
        protected string _outputBaseFolder;

        /// <summary>
        /// Fallback-Outputname und Filename Base
        /// </summary>
        protected string _filename;

        /// <summary>
        /// Read only in TracksDone. When it is true, _progressInterface must be non-null there,
        /// because it is used without a check.
        /// </summary>
        protected bool _showOutputFolderLink;

        /// <summary>
        /// Fewer than three entries or non-string values throw, and Start turns that into the
        /// status text.
        /// </summary>
        protected override bool ReadParameter(params object[] parameter)
        {
            // Parameter einlesen
            // 0 == VideoTrackInterface
            this._progressInterface = parameter[0] as IProgress;
            // 1 == _outputFolder
            this._outputBaseFolder = (string)parameter[1];

            // 2 == Dateiname
            this._filename = (string)parameter[2];

            return true;
        }

        protected override bool TrackSetup(VideoTrack track)
        {
            return true;
        }

        protected override bool TrackRun(VideoTrack track)
        {
            return true;
        }

        protected override bool TracksDone(VideoTrackList tracks)
        {
            if (this._showOutputFolderLink)
            {
                DirectoryEx.TryDirectoryCreate(this._outputBaseFolder);

                this._progressInterface.UpdateLinkToFolder(this._outputBaseFolder);
            }

            // Cancel sets _canceled, resumes any paused child and cancels the scheduler thread of
            // _curChildProcessId. Start ignores this result and still records Finished.
            this.Cancel();
            return true;
        }

        protected bool CheckForFat(VideoTrackList tracks)
        {
            return false;
        }

        protected void RenameOutputFile(VideoTrack track)
        {
            // The target name keeps the extension of the current video file. A null result leaves
            // the file where it is.
            string outputFilename = FileEx.GetOutputFilename(track, this._outputBaseFolder, this._filename, null, System.IO.Path.GetExtension(track.VideoFilename), null);

            if (null == outputFilename)
                return;

            // An existing file of that name is removed first, because File.Move throws when the
            // destination exists.
            if (System.IO.File.Exists(outputFilename))
                System.IO.File.Delete(outputFilename);

            System.IO.File.Move(track.VideoFilename, outputFilename);

            track.VideoFilename = outputFilename;

            track.VideoCutToastFilename = null;
            // Derived again after the move, now from the renamed VideoFilename.
            track.VideoCutToastFilename = FileEx.GetOutputFilename(track, this._outputBaseFolder, this._filename, null, System.IO.Path.GetExtension(track.VideoFilename), null);
        }
    }
}
