/*
 * Runs a controllable fake job through TaskManager and checks the ticket, the Scheduler and the
 * overview window. It covers the states shown while running, paused and finished, a cancel that
 * reaches the job and removes it from the active jobs, and a late cancel that leaves a finished
 * status. Blocking's Start waits on Release, so the test decides when each job ends.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
using TORBENIX.Function;
using TORBENIX.TS.Authoring.Database;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class RunnerTests
    {
        /// <summary>A function that runs until the test lets it end.</summary>
        private class Blocking : ITorbenixProcess
        {
            /// <summary>
            /// The event starts unset; once set it stays set, so a later Start returns at once, as
            /// CancelAfterTheEndKeepsTheStatus relies on.
            /// </summary>
            public readonly ManualResetEvent Release = new ManualResetEvent(false);
            public int Pauses, Resumes, Cancels;
            public void Start(params object[] parameter) { Release.WaitOne(); }
            /// <summary>
            /// Cancel also sets Release so the blocked Start can return.
            /// </summary>
            public void Cancel() { Cancels++; Release.Set(); }
            public double Progress() { return 0; }
            public double ProgressRate() { return 1; }
            public TorbenixProcessStatus Status() { return TorbenixProcessStatus.RUNNING; }
            public string StatusMsg() { return "OK"; }
            public object ReturnValue() { return null; }
            public void TryToPause() { Pauses++; }
            public void TryToResume() { Resumes++; }
        }

        private static string[] Shown(Form form)
        {
            return form.Controls.OfType<ListBox>().Single().Items.Cast<string>().ToArray();
        }

        [Fact]
        public void OverviewShowsEachStateOfAJobUntilItEnds()
        {
            JobOverviewForm.ShowWindow();
            var form = JobOverviewForm.last_window;
            try
            {
                var process = new Blocking();
                var ticket = TaskManager.Start("Cut", process, SchedulerPrio.CUSTOM_LOW);
                // While the job runs, its entry reads as name, colon, status.
                Assert.True(WinFormsPump.Until(() => Shown(form).SequenceEqual(new[] { "Cut: RUNNING" })));

                // while a report of another thread waits for this, the window's, thread, a pause here takes the job list's lock (SetStatus)
                var report = new Thread(() => JobEvents.Report(JobEvents.NewEvent)) { IsBackground = true };
                report.Start();
                // The 300 ms give the report thread time to reach its wait. TryEnter then tries
                // for up to 1 s to take the lock and releases it only if taken.
                Thread.Sleep(300);
                bool free = Monitor.TryEnter(BackgroundJobs.ActiveJobs, 1000);
                if (free)
                    Monitor.Exit(BackgroundJobs.ActiveJobs);
                Assert.True(WinFormsPump.Until(() => report.Join(0)));
                // Asserted only after the report thread has ended, so a failure leaves no thread
                // waiting on the window.
                Assert.True(free);

                // Pause and Resume are checked without pumping, so the list must change before
                // they return, and each must reach the job exactly once.
                ticket.Pause();
                Assert.Equal(new[] { "Cut: PAUSED" }, Shown(form));
                ticket.Resume();
                Assert.Equal(new[] { "Cut: RUNNING" }, Shown(form));
                Assert.Equal(1, process.Pauses);
                Assert.Equal(1, process.Resumes);

                process.Release.Set();
                // the window's list is filled on this thread, so it goes on pumping while the job ends
                Assert.True(WinFormsPump.Until(() => ticket.Wait(0)));
                Assert.Equal(TorbenixProcessStatus.Finished, ticket.Status);
                // When the job is finished, the list shows its StatusMsg.
                Assert.True(WinFormsPump.Until(() => Shown(form).SequenceEqual(new[] { "OK" })));
            }
            finally { form.Close(); }
        }

        [Fact]
        public void CancelledJobEndsCancelledAndLeavesTheList()
        {
            var process = new Blocking();
            var ticket = TaskManager.Start("Scan", process, SchedulerPrio.CUSTOM_HIGH);
            ticket.Cancel();
            Assert.True(ticket.Wait(5000));
            Assert.Equal(1, process.Cancels);
            Assert.Equal(TorbenixProcessStatus.CANCELED, ticket.Status);
            // The dictionary is read under its own lock.
            lock (BackgroundJobs.ActiveJobs)
                Assert.False(BackgroundJobs.ActiveJobs.ContainsKey("Scan"));
        }

        [Fact]
        public void CancelAfterTheEndKeepsTheStatus()
        {
            var process = new Blocking();
            process.Release.Set();
            var ticket = TaskManager.Start("Scan", process, SchedulerPrio.CUSTOM_HIGH);
            Assert.True(ticket.Wait(5000));
            // OpenProcessUserControl gives the id that the late cancel is sent to.
            Scheduler.CancelProcess(Scheduler.OpenProcessUserControl(ticket));
            Assert.Equal(TorbenixProcessStatus.Finished, ticket.Status);
        }
    }
}
