/*
 * Scans each track for error areas. TrackRun gets a fresh scheduler id and asks the frame parser
 * for the track's device type for key frames and a method. It then stores on the track the error
 * areas and error PIDs of the StartByte to EndByte range. Pause and resume go to the scheduler
 * entry of the latest id.
 */
using System;
using TORBENIX.Conversion;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
using TORBENIX.Projects;

namespace TORBENIX.Function
{
    internal class FunctionErrorScan : FunctionBase
    {
        private int schedulerId;

        protected override bool TracksSetup(VideoTrackList tracks)
        {
            return true;
        }

        protected override bool TrackSetup(VideoTrack track)
        {
            return true;
        }

        protected override bool TrackRun(VideoTrack videoTrack)
        {
            // Propagte new id for thread
            this._curChildProcessId = ChildRunIds.GetNewSchedId();
            // Kept in two fields: Cancel passes _curChildProcessId to CancelThread, while pause
            // and resume use schedulerId.
            this.schedulerId = this._curChildProcessId;
            
            // A SplitFatLimit from 1 to 1073741823 makes the next check throw, and Start records
            // that as Failed. A value of 0 or less skips the check.
            ThreadExceptionHandler.Register(TaskManager.CurrentTicket.ThreadException);

            // Wenn das Speichermedium überlaufen soll (FAT)
            if (Settings.SplitFatLimit > 0 && 1073741824 > Settings.SplitFatLimit)
                throw new Exception("CutHuge exception: Die Splitteinstellungen sind zu niedrig. Das Splitting würde den Datei-Space sprengen.");

            // Init MP4 or TS Record
            int startRecId = 0;
            int startStrId = 0;

            VideoFrameParser.GetFrameParser(videoTrack.DeviceType).
                ActiveCaptureKeyFrames(videoTrack, out startRecId, out startStrId, true);
            
            VideoFrameParser.GetFrameParser(videoTrack.DeviceType).SelectYourMethod(videoTrack);

            videoTrack.AnalyseInformation.ErrorAreas = VideoFrameParser.GetFrameParser(videoTrack.DeviceType).CaptureErrorPids(
                videoTrack.VideoFilename, 
                videoTrack.StartByte, 
                videoTrack.EndByte,
                out videoTrack.VideoMdtErrorPids); 

            videoTrack.CutPidDeleted = videoTrack.CutPidUsed;

            return true;
        }

        protected override void ChildTryToPause()
        {
            SchedulerTicket.GetScheduler().Pause(this.schedulerId);
        }

        protected override void ChildTryToResume()
        {
            SchedulerTicket.GetScheduler().Continue(this.schedulerId);
        }
    }
}
