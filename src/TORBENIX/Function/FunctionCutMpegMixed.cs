/*
 * Cuts mixed MPEG tracks with the FAT limit as split size. Only tracks marked SPLIT_VOBU_RENAME
 * get a splitter selected, and every result is renamed afterwards.
 */
using TORBENIX.Conversion;

namespace TORBENIX.Function
{
    internal class FunctionCutMpegMixed : FunctionCutBase
    {
        protected override bool TracksSetup(TORBENIX.Projects.VideoTrackList tracks)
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
                // The flag is OR-ed in, so earlier export flags stay, and it remains on the track
                // after this run.
                track.ExportFormat |= ExportFormats.SPLIT_VOBU_RENAME;

                return true;
            }

            // if file is to great for fat, do it with minimum and standard value
            if (track.FileSize >= 1073741824)
            {
                track.ExportFormat |= ExportFormats.SPLIT_VOBU_RENAME;
            }

            return true;
        }
        
        /// <summary>
        /// SplitterSelect is called only for flagged tracks. The track list is replaced either way,
        /// so Run handles this track alone.
        /// </summary>
        protected override bool TrackRun(TORBENIX.Projects.VideoTrack track)
        {
            // Splitt
            if (track.ExportFormat.HasFlag(ExportFormats.SPLIT_VOBU_RENAME))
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
                return false; ;

    
            this.RenameOutputFile(track);
            
            return true;
        }
    }
}
