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
    /// cancelled. While it runs, it stands in BinaryReaderWorkerThread.ActiveJobs under its name
    /// with its state, and each change of state is reported through ExternDevices.
    /// </summary>
    public class SchedulerTicket
    {
        private static readonly Scheduler scheduler = new Scheduler();
        private readonly object[] parameters;
        private readonly Thread thread;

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
            Process.TryToPause();
            SetStatus(TorbenixProcessStatus.PAUSED);
        }

        public void Resume()
        {
            SetStatus(TorbenixProcessStatus.RUNNING);
            Process.TryToResume();
        }

        public void Cancel()
        {
            Process.Cancel();
            SetStatus(TorbenixProcessStatus.CANCELED);
        }

        /// <summary>
        /// Called with an exception of the function's threads (see ThreadExceptionHandler).
        /// </summary>
        public void ThreadException(Exception e)
        {
            Error = e;
            SetStatus(TorbenixProcessStatus.ERROR);
        }

        private void Run()
        {
            TaskManager.TaskToCall = this;
            SetStatus(TorbenixProcessStatus.RUNNING);
            try
            {
                Process.Start(parameters);
            }
            catch (Exception e)
            {
                ThreadExceptionHandler.Handle(e);
            }
            if (Status != TorbenixProcessStatus.CANCELED && Status != TorbenixProcessStatus.ERROR)
                Status = Process.StatusMsg() == "OK" ? TorbenixProcessStatus.DONE : TorbenixProcessStatus.ERROR;
            lock (BinaryReaderWorkerThread.ActiveJobs)
                BinaryReaderWorkerThread.ActiveJobs.Remove(Name);
            ExternDevices.Report(ExternDevices.NewEvent);
        }

        private void SetStatus(TorbenixProcessStatus status)
        {
            Status = status;
            lock (BinaryReaderWorkerThread.ActiveJobs)
                BinaryReaderWorkerThread.ActiveJobs[Name] = status.ToString();
            ExternDevices.Report(ExternDevices.NewEvent);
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
    /// The child runs of the functions by id: work that polls WaitIfPaused stops while its run is
    /// paused, and learns when it is cancelled.
    /// </summary>
    public class Scheduler
    {
        private readonly Dictionary<int, ManualResetEvent> gates = new Dictionary<int, ManualResetEvent>();
        private readonly HashSet<int> cancelled = new HashSet<int>();
        private int lastId;

        internal int NewId()
        {
            lock (gates)
            {
                gates[++lastId] = new ManualResetEvent(true);
                return lastId;
            }
        }

        public void Pause(int id)
        {
            lock (gates)
                if (gates.ContainsKey(id))
                    gates[id].Reset();
        }

        public void Continue(int id)
        {
            lock (gates)
                if (gates.ContainsKey(id))
                    gates[id].Set();
        }

        public void Cancel(int id)
        {
            lock (gates)
                cancelled.Add(id);
            Continue(id);
        }

        /// <summary>
        /// Waits while the run is paused; false when it is cancelled.
        /// </summary>
        public bool WaitIfPaused(int id)
        {
            ManualResetEvent gate;
            lock (gates)
                if (!gates.TryGetValue(id, out gate))
                    return true;
            gate.WaitOne();
            lock (gates)
                return !cancelled.Contains(id);
        }
    }

    /// <summary>
    /// Ids for the child runs of the functions.
    /// </summary>
    public static class TorbenixMsSdk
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
        public static SchedulerTicket TaskToCall;

        public static SchedulerTicket Start(string name, ITorbenixProcess process, SchedulerPrio prio, params object[] parameters)
        {
            var ticket = new SchedulerTicket(name, process, prio, parameters);
            ticket.Start();
            return ticket;
        }
    }
}
