/*
 * Merges camcorder recordings of device type SONY into one file before cutting. The function class
 * reuses FunctionCutTs's parameter reading and TrackRun. Its TracksSetup merges the track list
 * through the helper, and its TrackSetup replaces the inherited one, so no split size is set.
 */
using TORBENIX.Conversion;
using TORBENIX.Projects;
using TORBENIX.Basics;
using TORBENIX.AppLogic;

namespace TORBENIX.Function
{
    public class FunctionMergeCamcorderRecordingsHelper
    {
        /// <summary>
        /// Set only when a merge returns a non-empty name of an existing file. A failed merge
        /// leaves the previous value.
        /// </summary>
        public static string LastMergedFilename = null;

        public static string ExecuteMerge(VideoTrack track)
        {
            SplitterInputSony sony = new SplitterInputSony(track.DeviceType, track.HandlingThisTrackBelongsTo(), track.VideoFilename);

            return sony.MergeTracks();
        }
    }

    internal class FunctionMergeCamcorderRecordings : FunctionCutTs
    {
        protected override bool TrackSetup(VideoTrack track)
        {
            // Fertige Cuttoast-Datei wird von SNY angelegt
            track.VideoCutToastFilename = track.VideoFilename;

            return true;
        }

        /// <summary>
        /// An empty list, or a first track that is not SONY, returns false. Start ignores that, and
        /// the tracks then run without a merge.
        /// </summary>
        protected override bool TracksSetup(VideoTrackList tracks)
        {
            this._showOutputFolderLink = false;

            // Wenn eine Videospur vorliegt, die von SNY ist, dann setze Mergen an.
            if (tracks.Count >= 1 && tracks[0].DeviceType == DeviceTypes.SONY)           
                PrepareMerge(tracks, this._handling);
            else
                return false;

            return true;
        }

        /// <summary>
        /// If the merged name is null, empty or missing, File.Exists gives false and the list is
        /// restored from the clones. Otherwise the list shrinks to the first track, pointing at the
        /// merged file.
        /// </summary>
        static void PrepareMerge(VideoTrackList tracks, DeviceHandling handling)
        {
            VideoTrack mainTrack = tracks[0];

            // Zunächst die Liste kopieren, um auch noch Videospuren im Fehllauf zurückzuliefern
            VideoTrackList tempList = new VideoTrackList();

            // Set before cloning, so the restored copies also carry the tracking file name.
            mainTrack.VideoFilename = mainTrack.VideoTrackingFilename;

            tracks.ForEach(a => tempList.Add(a.Clone() as VideoTrack));

            // Merge....
            string mergedFilename = FunctionMergeCamcorderRecordingsHelper.ExecuteMerge(tracks[0]);

            if (!string.IsNullOrEmpty(mergedFilename) && System.IO.File.Exists(mergedFilename))
                FunctionMergeCamcorderRecordingsHelper.LastMergedFilename = mergedFilename;

            if (null == mergedFilename || !System.IO.File.Exists(mergedFilename))
            {
                tracks.Clear();

                tempList.ForEach(a => tracks.Add(a));

                return;
            }

            VideoTrack firstVideoTrack = tracks[0];

            // The merged file is the recording that the cut then reads.
            firstVideoTrack.FileSegments = new[] { mergedFilename };
            firstVideoTrack.Index = 0;
            firstVideoTrack.VideoFilename = mergedFilename;

            tracks.Clear();

            tracks.Add(firstVideoTrack);
        }
    }
}
