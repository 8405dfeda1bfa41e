/*
 * Cuts MPEG program stream tracks with the FAT limit as split size. While split recordings are
 * active, the size comes from TrySetSplitMax instead and the track is marked SPLIT_ENHANCED. Each
 * result is renamed afterwards.
 */
using TORBENIX.Conversion;
using TORBENIX.Projects;

namespace TORBENIX.Function
{
    internal class FunctionCutMpegPs : FunctionCutBase
    {
        protected override bool TracksSetup(VideoTrackList tracks)
        {
            this._showOutputFolderLink = false;

            if (FunctionSplit.Active)
                return false;
            else
                FunctionSplit.Reset();

            return true;
        }

        protected override bool TrackSetup(TORBENIX.Projects.VideoTrack track)
        {
            // Prepare
            track.SplitMax = Settings.FatLimit;
            track.AdaptionFileSize = track.EndByte - track.StartByte;

            // Include SplitRecordings ?
            if (FunctionSplit.Active)
            {
                // TrySetSplitMax gets 2 and 1 here as its first two arguments, where
                // FunctionCutDevice passes settings.
                track.SplitMax = FunctionSplit.TrySetSplitMax(2, 1, track.FileSize);
    
                track.ExportFormat |= ExportFormats.SPLIT_ENHANCED;

                return true;
            }

            return true;
        }

        /// <summary>
        /// Only tracks marked SPLIT_ENHANCED get a splitter selected. The list is replaced either
        /// way, so Run handles this track alone.
        /// </summary>
        protected override bool TrackRun(TORBENIX.Projects.VideoTrack track)
        {
            // Splitt
            if (track.ExportFormat.HasFlag(ExportFormats.SPLIT_ENHANCED))
            {
                // Select Splitter
                this._cutBase.SplitterSelect(track);
            }

            // Merge done above?
            this._cutBase.VideoTracks.Clear();

            this._cutBase.VideoTracks.Add(track);

            track.AdaptionFileSize = 0;

            // Cut/Split it
            if (!this._cutBase.Run())
                return false;;

    
            this.RenameOutputFile(track);
            
            return true;
        }
    }
}
