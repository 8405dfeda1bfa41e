/*
 * Copies MP4 tracks through the cut base with the FAT limit as split size and renames each result
 * for Toast. Through TracksDone, it also creates and links the output folder.
 */
using TORBENIX.Conversion;

namespace TORBENIX.Function
{
    internal class FunctionCutMp4 : FunctionCutBase
    {
        protected override bool TracksSetup(TORBENIX.Projects.VideoTrackList tracks)
        {
            this._showOutputFolderLink = true;

            // Start ignores a false here, so with split active only the Reset is skipped.
            if (FunctionSplit.Active)
                return false;
            else
                FunctionSplit.Reset();

            return true;
        }

        protected override bool TrackSetup(TORBENIX.Projects.VideoTrack track)
        {
            // Prepare
            DebugEx.WriteLine("=== COPYVIDEO === COPYVIDEO === COPYVIDEO === COPYVIDEO === COPYVIDEO === COPYVIDEO");
            track.SplitMax = Settings.FatLimit;
            track.AdaptionFileSize = track.EndByte - track.StartByte;

            // Include SplitRecordings ?
            if (FunctionSplit.Active)
            {
                // SplitMax is in bytes, and integer division turns it into MB before
                // TrySetSplitMax replaces it, e.g. 2147483648 becomes 2048.
                track.SplitMax = FunctionSplit.TrySetSplitMax(track.SplitMax / (1024 * 1024), 1, track.FileSize);

                return true;
            }

            return true;
        }

        protected override bool TrackRun(TORBENIX.Projects.VideoTrack track)
        {
            
            // Select Splitter
            this._cutBase.SplitterSelect(track);

            this._cutBase.VideoTracks.Clear();

            this._cutBase.VideoTracks.Add(track);

            // Set in TrackSetup, but zeroed after the splitter is chosen and before Run.
            track.AdaptionFileSize = 0;

            // Cut/Split it
            if (!this._cutBase.Run())
                return false; ;

            // Rename it for Toast
            this.RenameOutputFile(track);
            
            return true;
        }
    }
}
