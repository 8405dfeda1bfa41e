/*
 * Checks tracks for format changes in one of two modes, chosen by a bool parameter. TracksSetup
 * sets each track's read flags for the mode. In the quick mode, TrackRun compares aspect ratio,
 * frame rate and color space with the main MPEG values; in the intense mode it calls
 * HasFormatChanges. TrackDone unlocks the track. A false from TrackRun stops the base loop, so
 * later tracks are not scanned and Start records Failed.
 */
using TORBENIX.Conversion;
using TORBENIX.Basics;
using TORBENIX.Projects;
using TORBENIX.AppLogic;

namespace TORBENIX.Function
{
    internal class FunctionFormatScan : FunctionBase
    {
        private bool _intense;

        protected override bool ReadParameter(params object[] parameter)
        {
            // Parameter 0 must be a boxed bool, and true selects the intense mode.
            this._intense = (bool)parameter[0];
            return true;
        }

        protected override bool TracksSetup(VideoTrackList tracks)
        {
            foreach(VideoTrack track in tracks)
            {
                // The quick mode reads MPEG info, while the intense mode reads color space and
                // frame info instead.
                track.ReadMpegInfo = !this._intense;
                track.ReadMpeg = !this._intense;
                track.ReadColorSpace = this._intense;
                track.ReadFrameInfo = this._intense;
            }

            return true;
        }

        protected override bool TrackRun(VideoTrack videoTrack)
        {
            // Track ist der Abschnitt in einer M2V MPEG-Datei
            videoTrack.FormatFile = new FileInfoEx(videoTrack.VideoFilename);

            videoTrack.FormatMpegInfos = new MpegInfoExMpeg1or2or4();

            // Bei Technisat gibt es am Ende die Group of Pictures (GOP) 
            // Indikator bei 00 00 01 BA 
            // Spezielle MPEG-Dekodierung nur bei TS-Dateien noetig. Nicht bei MPEG-1/2.
            // Da bleibt das Flag auf false!
            videoTrack.ForceIFramesToZero = false;

            // These are defaults that the quick mode may overwrite. The intense mode relies on
            // FormatIsFormatAllowed being true here when HasFormatChanges runs.
            videoTrack.FormatColorSpace = ColorSpace.CS_2_0_1_TSD; // color space 576 px
            videoTrack.FormatIsFormatAllowed = true;

            if (!this._intense)
            {
                videoTrack.FormatMpegInfos.ReadMpegParams(videoTrack, 0, 0);

                // Each mismatch with the main values below only clears FormatIsFormatAllowed. All
                // three checks therefore run, and any one of them marks the track.
                videoTrack.FormatColorSpaceFull = videoTrack.FormatMpegInfos.ColorSpace;

                // check for A/R change
                if (videoTrack.FormatMpegInfos.AspectRatio != videoTrack.FormatMainMpegAspectRatio)
                    videoTrack.FormatIsFormatAllowed = false;

                // check for frame rate change
                if (videoTrack.FormatMpegInfos.FrameRate != videoTrack.FormatMainMpegFrameRate)
                    videoTrack.FormatIsFormatAllowed = false;

                // map color space
                if (videoTrack.FormatColorSpaceFull == 2.0)
                    videoTrack.FormatColorSpace = ColorSpace.CS_2_0_1_TSD;
                else if (videoTrack.FormatColorSpaceFull == 1.0)
                    videoTrack.FormatColorSpace = ColorSpace.CS_1_0_3_TSD;
                else if (videoTrack.FormatColorSpaceFull == 0.5)
                    videoTrack.FormatColorSpace = ColorSpace.CS_0_5_3_TSD;
                else if (videoTrack.FormatColorSpaceFull == 3.0)
                    videoTrack.FormatColorSpace = ColorSpace.CS_3_0_1_TSD;
                else
                    videoTrack.FormatColorSpace = ColorSpace.CS_OTHER;

                // check for color space change
                if (videoTrack.FormatColorSpaceFull != videoTrack.FormatMainMpegInfos.ColorSpace)
                    videoTrack.FormatIsFormatAllowed = false;

                // is format allowed? if not, abort or ignore?
                if (!videoTrack.FormatIsFormatAllowed)
                {
                    // A disallowed track is always logged. It fails the scan only when the stored
                    // setting loads as true; the default is false, and otherwise the track passes.
                    LogFile.WriteLineVerbose("HasFormatChanges(): " + videoTrack.FormatFile.FileLongName);
                    LogFile.WriteLineVerbose("HasFormatChanges(): ColorSpace=" + videoTrack.FormatColorSpace);
                    LogFile.WriteLineVerbose("HasFormatChanges(): A/R=" + videoTrack.FormatMpegInfos.AspectRatio);
                    LogFile.WriteLineVerbose("HasFormatChanges(): FrameRate=" + videoTrack.FormatMpegInfos.FrameRate);

                    // The user doesn't want to ignore it?
                    if ((bool)SettingsFunction.LoadValue(SettingsFunction.SaveTags.FORMAT_CHANCHEGDETECTIONNOTIGNORE, false))
                        return false;
                }
            }
            else
            {
                if (FunctionFormatScan.HasFormatChanges(videoTrack))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Runs only after TrackRun returned true, since the base loop stops at the first false.
        /// </summary>
        protected override bool TrackDone(VideoTrack track)
        {
            // Dateiabfragen beenden
            track.UnLock();

            return true;
        }

        /// <summary>
        /// Maps the main MPEG color space by exact comparison, then normalizes it. 1.0 and 0.5
        /// become the 2.0 class with FormatColorSpaceFull 2.0, 3.0 becomes CS_OTHER and disallowed,
        /// and other values stay as mapped. It returns the negation of FormatIsFormatAllowed, so
        /// the result also depends on that flag's value before the call. After TrackRun's reset to
        /// true, only 3.0 returns true.
        /// </summary>
        internal static bool HasFormatChanges(VideoTrack track)
        {

            double colorSpace = track.FormatMainMpegInfos.ColorSpace;

            // map color space
            if (colorSpace == 2.0)
                track.FormatColorSpace = ColorSpace.CS_2_0_1_TSD;
            else if (colorSpace == 1.0)
                track.FormatColorSpace = ColorSpace.CS_1_0_3_TSD;
            else if (colorSpace == 0.5)
                track.FormatColorSpace = ColorSpace.CS_0_5_3_TSD;
            else if (colorSpace == 3.0)
                track.FormatColorSpace = ColorSpace.CS_3_0_1_TSD;
            else
                track.FormatColorSpace = ColorSpace.CS_OTHER;

            // check for format change
            switch (track.FormatColorSpace)
            {
                case ColorSpace.CS_1_0_3_TSD:

                    track.FormatColorSpace = ColorSpace.CS_2_0_1_TSD;

                    track.FormatColorSpaceFull = 2.0;

                    break;

                // Example: main color space 0.5 maps to CS_0_5_3_TSD, is rewritten to
                // CS_2_0_1_TSD, and returns false when the flag was true.
                case ColorSpace.CS_0_5_3_TSD:

                    track.FormatColorSpace = ColorSpace.CS_2_0_1_TSD;

                    track.FormatColorSpaceFull = 2.0;

                    break;

                case ColorSpace.CS_3_0_1_TSD:

                    track.FormatColorSpace = ColorSpace.CS_OTHER;

                    track.FormatIsFormatAllowed = false;

                    break;

                // Unmatched values such as 1.5 stay CS_OTHER without touching the allowed flag.
                default: // CS_2_0_1_TSD, CS_OTHER
                    break;
            }

            return !track.FormatIsFormatAllowed;
        }
    }
}
