/*
 * Cuts M2TS tracks one at a time through the cut base. Each track's split size is taken from
 * parameter 3, or from Settings.SplitLimit when that entry is null.
 */
using TORBENIX.Conversion;
using TORBENIX.GuiBasics;
using TORBENIX.Projects;

namespace TORBENIX.Function
{
    public class FunctionCutM2ts : FunctionCutBase
    {
        private long _splitSize = Settings.SplitLimit;

        protected override bool ReadParameter(params object[] parameter)
        {
            base.ReadParameter(parameter);

            // The array must have a fourth entry, and a non-null value must be a boxed long. A
            // boxed int here throws InvalidCastException, which Start records as Failed.
            if (null != parameter[3])
                this._splitSize = (long)parameter[3];

            return true;
        }
       
        protected override bool TracksSetup(VideoTrackList tracks)
        {
            this._showOutputFolderLink = false;

            return true;
        }


        protected override bool TrackSetup(TORBENIX.Projects.VideoTrack track)
        {
            // Prepare
            track.SplitMax = this._splitSize;

            return true;
        }

        protected override bool TrackRun(TORBENIX.Projects.VideoTrack track)
        {
            // Cut/Split it
            this._cutBase.SplitterSelect(track);

            this._cutBase.VideoTracks.Clear();

            this._cutBase.VideoTracks.Add(track);

            if (!this._cutBase.Run())
                return false;

            return true;
        }
    }
}
