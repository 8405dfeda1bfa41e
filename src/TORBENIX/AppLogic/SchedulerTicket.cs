using System;
using System.Collections.Generic;
using System.Threading;
using TORBENIX.Basics;
using TORBENIX.TS.Authoring.Database;

namespace TORBENIX.AppLogic
{
    public enum SchedulerPrio
    {
        CUSTOM_LOW,
        CUSTOM_MID1,
        CUSTOM_MID2,
        CUSTOM_HIGH
    }

    /// <summary>
    /// One background function run on a thread of its own: it can be paused, resumed and
    /// cancelled. While it runs, it stands in BackgroundJobs.ActiveJobs under its name
    /// with its state, and each change of state is reported through JobEvents.
    /// </summary>
    public class SchedulerTicket
    {
        private static readonly Scheduler scheduler = new Scheduler();
        private readonly object[] parameters;
        private readonly Thread thread;
        private readonly ManualResetEvent gate = new ManualResetEvent(true);
        private volatile bool cancelled;

        internal SchedulerTicket(string name, ITorbenixProcess process, SchedulerPrio prio, object[] parameters)
        {
            Name = name;
            Process = process;
            this.parameters = parameters;
            thread = new Thread(Run) { IsBackground = true, Name = name, Priority = ToThreadPriority(prio) };
        }

        public string Name { get; private set; }
        public ITorbenixProcess Process { get; private set; }
        public TorbenixProcessStatus Status { get; private set; }
        public Exception Error { get; private set; }

        public static Scheduler GetScheduler()
        {
            return scheduler;
        }

        /// <summary>
        /// Cancels the child run of that id: a paused one goes on, to see that it is cancelled.
        /// </summary>
        public static void CancelThread(int id)
        {
            scheduler.Cancel(id);
        }

        internal void Start()
        {
            SetStatus(TorbenixProcessStatus.WAITING);
            thread.Start();
        }

        public bool Wait(int milliseconds)
        {
            return thread.Join(milliseconds);
        }

        public void Pause()
        {
            gate.Reset();
            SetStatus(TorbenixProcessStatus.PAUSED);
            Process.TryToPause();
        }

        public void Resume()
        {
            SetStatus(TorbenixProcessStatus.RUNNING);
            Process.TryToResume();
            gate.Set();
        }

        public void Cancel()
        {
            if (Status >= TorbenixProcessStatus.Finished)
                return;
            cancelled = true;
            SetStatus(TorbenixProcessStatus.CANCELED);
            Process.Cancel();
            gate.Set();
        }

        /// <summary>
        /// Called by the work of the function on this thread between its steps: waits while the
        /// function is paused; false once it is cancelled.
        /// </summary>
        public static bool WaitIfPaused()
        {
            var ticket = TaskManager.CurrentTicket;
            if (ticket == null)
                return true;
            ticket.gate.WaitOne();
            return !ticket.cancelled;
        }

        /// <summary>
        /// Called with an exception of the function's threads (see ThreadExceptionHandler).
        /// </summary>
        public void ThreadException(Exception e)
        {
            Error = e;
            SetStatus(TorbenixProcessStatus.Failed);
        }

        private void Run()
        {
            TaskManager.CurrentTicket = this;
            if (Status == TorbenixProcessStatus.WAITING)
                SetStatus(TorbenixProcessStatus.RUNNING);
            if (WaitIfPaused())
                try
                {
                    Process.Start(parameters);
                }
                catch (Exception e)
                {
                    ThreadExceptionHandler.Handle(e);
                }
            if (Status != TorbenixProcessStatus.CANCELED && Status != TorbenixProcessStatus.Failed)
                Status = Process.StatusMsg() == "OK" ? TorbenixProcessStatus.Finished : TorbenixProcessStatus.Failed;
            Log.Write(Status == TorbenixProcessStatus.Finished ? LogMessageType.Highlight
                : Status == TorbenixProcessStatus.CANCELED ? LogMessageType.Hinweis : LogMessageType.Error,
                Name + ": " + Status + " " + Process.StatusMsg());
            lock (BackgroundJobs.ActiveJobs)
                BackgroundJobs.ActiveJobs.Remove(Name);
            JobEvents.Report(JobEvents.NewEvent);
        }

        private void SetStatus(TorbenixProcessStatus status)
        {
            Status = status;
            lock (BackgroundJobs.ActiveJobs)
                BackgroundJobs.ActiveJobs[Name] = status.ToString();
            JobEvents.Report(JobEvents.NewEvent);
        }

        private static ThreadPriority ToThreadPriority(SchedulerPrio prio)
        {
            switch (prio)
            {
                case SchedulerPrio.CUSTOM_HIGH: return ThreadPriority.AboveNormal;
                case SchedulerPrio.CUSTOM_MID2: return ThreadPriority.Normal;
                case SchedulerPrio.CUSTOM_MID1: return ThreadPriority.BelowNormal;
                default: return ThreadPriority.Lowest;
            }
        }
    }

    /// <summary>
    /// The child runs of the functions by id; each belongs to the function that was running
    /// on the thread that asked for its id.
    /// </summary>
    public class Scheduler
    {
        private readonly Dictionary<int, SchedulerTicket> tickets = new Dictionary<int, SchedulerTicket>();
        private int lastId;

        internal int NewId()
        {
            return Add(TaskManager.CurrentTicket);
        }

        private int Add(SchedulerTicket ticket)
        {
            lock (tickets)
            {
                tickets[++lastId] = ticket;
                return lastId;
            }
        }

        private SchedulerTicket Get(int id)
        {
            SchedulerTicket ticket;
            lock (tickets)
                return tickets.TryGetValue(id, out ticket) ? ticket : null;
        }

        public void Pause(int id)
        {
            var ticket = Get(id);
            if (ticket != null && ticket.Status != TorbenixProcessStatus.PAUSED)
                ticket.Pause();
        }

        public void Continue(int id)
        {
            var ticket = Get(id);
            if (ticket != null && ticket.Status == TorbenixProcessStatus.PAUSED)
                ticket.Resume();
        }

        public void Cancel(int id)
        {
            var ticket = Get(id);
            if (ticket != null && ticket.Status != TorbenixProcessStatus.CANCELED)
                ticket.Cancel();
        }

        /// <summary>
        /// The process page: it shows the job of the id ProcessPage.JobId, opened for the job
        /// that was started for it, and is closed when the user is done with it.
        /// </summary>
        public static event Action<int> ProcessUserControlOpened;
        public static event Action<int> ProcessUserControlClosed;

        public static int OpenProcessUserControl(SchedulerTicket ticket)
        {
            ProcessPage.JobId = SchedulerTicket.GetScheduler().Add(ticket);
            if (ProcessUserControlOpened != null)
                ProcessUserControlOpened(ProcessPage.JobId);
            return ProcessPage.JobId;
        }

        public static void CloseProcessUserControl(int id)
        {
            if (ProcessUserControlClosed != null)
                ProcessUserControlClosed(id);
        }

        public static void CancelProcess(int id)
        {
            SchedulerTicket.GetScheduler().Cancel(id);
        }

        /// <summary>
        /// WAITING while no job has that id.
        /// </summary>
        public static TorbenixProcessStatus GetProcessStatus(int id)
        {
            var ticket = SchedulerTicket.GetScheduler().Get(id);
            return ticket != null ? ticket.Status : TorbenixProcessStatus.WAITING;
        }
    }

    /// <summary>
    /// Ids for the child runs of the functions.
    /// </summary>
    public static class ChildRunIds
    {
        public static int GetNewSchedId()
        {
            return SchedulerTicket.GetScheduler().NewId();
        }
    }

    /// <summary>
    /// The handler of exceptions of the current thread.
    /// </summary>
    public static class ThreadExceptionHandler
    {
        [ThreadStatic]
        private static Action<Exception> handler;

        public static void Register(Action<Exception> exceptionHandler)
        {
            handler = exceptionHandler;
        }

        internal static void Handle(Exception e)
        {
            if (handler != null)
                handler(e);
            else
                CrashLog.HandleException(e);
        }
    }

    /// <summary>
    /// Starts the program's background functions.
    /// </summary>
    public static class TaskManager
    {
        /// <summary>
        /// The ticket of the function running on this thread.
        /// </summary>
        [ThreadStatic]
        public static SchedulerTicket CurrentTicket;

        public static SchedulerTicket Start(string name, ITorbenixProcess process, SchedulerPrio prio, params object[] parameters)
        {
            var ticket = new SchedulerTicket(name, process, prio, parameters);
            ticket.Start();
            return ticket;
        }
    }
}
