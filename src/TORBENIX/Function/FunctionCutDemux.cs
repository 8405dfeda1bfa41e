/*
 * Demuxes each track by running the cut base on it alone, with the FAT limit as split size, then
 * renames the result. No output folder link is shown.
 */
using TORBENIX.Projects;
using TORBENIX.Conversion;

namespace TORBENIX.Function
{
    internal class FunctionCutDemux : FunctionCutBase
    {
        protected override bool TracksSetup(VideoTrackList tracks)
        {
            this._showOutputFolderLink = false;

            return true;
        }

        protected override bool TrackSetup(TORBENIX.Projects.VideoTrack track)
        {
            // Prepare
            track.SplitMax = Settings.FatLimit;
            // The byte length of the selected range, e.g. StartByte 1000 and EndByte 5000 give
            // 4000.
            track.AdaptionFileSize = track.EndByte - track.StartByte;

            return true;
        }

        protected override bool TrackRun(TORBENIX.Projects.VideoTrack track)
        {
            // Select Splitter
            this._cutBase.SplitterSelect(track);

            // Clearing this list during the base loop works because TracksRun iterates a ToList
            // copy of it.
            this._cutBase.VideoTracks.Clear();

            this._cutBase.VideoTracks.Add(track);

            // Cut/Split it
            if (!this._cutBase.Run())
                return false;

            this.RenameOutputFile(track);
            
            return true;
        }
    }
}
