using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TORBENIX.Projects;
using TORBENIX.Basics;
using TORBENIX.Editor;
using TORBENIX.GuiBasics;
using TORBENIX.Conversion;
using TORBENIX.AppLogic;
using TORBENIX.Services;


namespace TORBENIX.Function
{
    /// <summary>
    /// Basisklasse für alle Projekt- funktionalitäten. Damit werden Threading-Probleme von GUI-Aufrufen weitestgehend vermieden
    /// </summary>
    public class FunctionBase : ITorbenixProcess
    {
        /// <summary>
        /// Status des gesamten Prozesses
        /// </summary>
        TorbenixProcessStatus _status;

        /// <summary>
        /// Statustext des Prozesses
        /// </summary>
        string _statusMsg;

        /// <summary>
        /// Gesamtstatus des Processes
        /// </summary>
        double _progress;

        /// <summary>
        /// Thread wird abgebrochen, wenn dieses Flag gesetzt wird
        /// </summary>
        protected bool _canceled;

        protected int _curChildProcessId;

        /// <summary>
        /// Zugriff auf Status-Eigenschaften (Dialogbox muss sein;)
        /// </summary>
        protected IProgress _progressInterface;

        /// <summary>
        /// CutBase muss evtl. selbst instanziert werden
        /// </summary>
        protected internal CutBase _cutBase;

        protected DeviceHandling _handling;

        /// <summary>
        /// Anzahl der Tracks
        /// </summary>
        protected int _numberOfTracks;

        /// <summary>
        /// Aktuell zu bearbeitender Track
        /// </summary>
        protected int _currentTrackNumber;

        /// <summary>
        /// PIDL dunkles Geheimnis
        /// </summary>
        protected List<long> _pidList;

        /// <summary>
        /// Einstiegsfunktion für PlugIns.
        /// </summary>
        /// <param name="parameter"></param>
        public void Start(params object[] parameter)
        {
            // The steps run in this order: create a cut base if none exists, load the PID list,
            // read parameters, set up the console, then TracksSetup, TracksRun and TracksDone.
            // TracksSetup's result is ignored. A false from ReadParameter or TracksRun, and any
            // other exception, ends as the status text and the status Failed instead of
            // propagating; "OK" and Finished are set only after every step succeeds.
            try
            {
                if (this._cutBase == null)
                    this._cutBase = new CutBase();

                this._pidList = Projects.Pidl.PidsAsList();

                // Übergebene Parameter lesen
                if (
                    !this.ReadParameter(parameter)
                )
                    throw new Exception("parameter wrong?");

                // (De-)Activate console
                if (Const.DebugMode)
                {
                    // The console is closed before it is opened, so each debug run starts with a
                    // freshly opened console.
                    ConsoleCatcher.Close();
                    ConsoleCatcher.Open();
                }
                else
                {
                    ConsoleCatcher.Close();
                }

                Stopwatch watch = new Stopwatch();
                watch.Start();

                // Globales Setup
                this.TracksSetup(this._cutBase.VideoTracks);

                // The count is taken after TracksSetup, so it reflects the list as setup left it.
                _numberOfTracks = this._cutBase.VideoTracks.Count;
                _currentTrackNumber = 0;

                // Wenn veränderung am Header gemacht werden sollen für jeden Track ausführen
                if (!this.TracksRun(this._cutBase.VideoTracks))
                    throw new Exception("TracksRun()-error");

                DebugEx.WriteLine("Time: " + watch.Elapsed.TotalMilliseconds);
                
                // Global fertig
                this.TracksDone(this._cutBase.VideoTracks);

                this.SetStatusMsg("OK");
                this._status = TorbenixProcessStatus.Finished;
            }
            catch (Exception e1)
            {

                this.SetStatusMsg(e1.ToString());
                this._status = TorbenixProcessStatus.Failed;
            }
        }

        protected void SetStatusMsg(string status)
        {
            this._statusMsg = status;
        }

        /// <summary>
        /// Sets the flag that TracksRun checks between tracks. A paused child is resumed, then its
        /// scheduler thread is cancelled.
        /// </summary>
        public void Cancel()
        {
            this._canceled = true;

            this.ChildTryToResume();

            // Only for Experts
            SchedulerTicket.CancelThread(this._curChildProcessId);
        }

        public double Progress()
        {
            return this._progress;
        }

        /// <summary>
        /// This is one track's share of the whole job, e.g. 4 tracks give 0.25. With 0 tracks,
        /// including before Start, the double division yields +Infinity rather than throwing.
        /// </summary>
        public double ProgressRate()
        {
            return 1.0 / this._numberOfTracks;
        }

        public TorbenixProcessStatus Status()
        {
            return this._status;
        }

        public string StatusMsg()
        {
            return this._statusMsg;
        }

        public virtual object ReturnValue()
        {
            return null;
        }

        public void TryToPause()
        {
            this.ChildTryToPause();
        }

        public void TryToResume()
        {
            this.ChildTryToResume();
        }

        protected virtual bool ReadParameter(params object[] parameter)
        {
            return true;
        }

        protected virtual bool TracksSetup(VideoTrackList tracks)
        {
            return true;
        }

        protected virtual bool TrackSetup(VideoTrack track)
        {
            return true;
        }

        /// <summary>
        /// Iterates over a copy of the list, so a step that changes the track list does not break
        /// the loop. Cancellation is only seen between tracks.
        /// </summary>
        protected virtual bool TracksRun(VideoTrackList tracks)
        {
            foreach (VideoTrack track in tracks.ToList())
            {
                if (this._canceled)
                    return false;

                // Setup, run and done run in that order. The first false stops all remaining
                // tracks, so _currentTrackNumber counts only fully finished tracks.
                if (!this.TrackSetup(track) || !this.TrackRun(track) || !this.TrackDone(track))
                    return false;

                this._currentTrackNumber++;
                this._progress = this._currentTrackNumber * this.ProgressRate();
                if (this._progressInterface != null)
                    this._progressInterface.Progress = this._progress;
            }

            return true;
        }

        /// <summary>
        /// The default is false, so a subclass that does not override this fails at the first
        /// track.
        /// </summary>
        protected virtual bool TrackRun(VideoTrack track)
        {
            return false;
        }

        protected virtual bool TrackDone(VideoTrack track)
        {
            return true;
        }

        protected virtual bool TracksDone(VideoTrackList tracks)
        {
            return true;
        }

        /// <summary>
        /// Settings 4, 3 and 2 map to the high and mid priorities. Any other value, including 1, 0
        /// or out-of-range numbers, gives CUSTOM_LOW.
        /// </summary>
        protected SchedulerPrio ThreadPrioHelper()
        {
            SchedulerPrio prioritaet;

            switch (Settings.CustomSchedulerPrio)
            {
                case 4:
                    prioritaet = SchedulerPrio.CUSTOM_HIGH;
                    break;

                case 3:
                    prioritaet = SchedulerPrio.CUSTOM_MID2;
                    break;

                case 2:
                    prioritaet = SchedulerPrio.CUSTOM_MID1;
                    break;

                default:
                    prioritaet = SchedulerPrio.CUSTOM_LOW;
                    break;
            }

            return prioritaet;
        }

        protected virtual void ChildTryToPause()
        {
        }

        protected virtual void ChildTryToResume()
        {
        }
    }
}
