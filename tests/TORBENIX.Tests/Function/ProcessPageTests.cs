/*
 * Checks what the process page relies on: Scheduler events and status when an export is paused and
 * cancelled, log messages and the log file, the shutdown flag file, and the finish sound. Logged
 * runs an action with a handler attached to Log.MessageWritten and returns what it caught. Tests
 * that change static state, such as event handlers, the log file or the flag folder, restore it in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORBENIX.AppLogic;
using TORBENIX.Authoring;
using TORBENIX.Basics;
using TORBENIX.Function;
using TORBENIX.Projects;
using TORBENIX.Tests.Authoring;
using Xunit;
using ExportType = TORBENIX.Basics.Util.ExportType;

namespace TORBENIX.Tests.Function
{
    /// <summary>What the process page calls: the Scheduler, the log, the flags, the sound.</summary>
    public class ProcessPageTests
    {
        private static List<LogMessageEventArgs> Logged(Action run)
        {
            var logged = new List<LogMessageEventArgs>();
            // Messages can come from worker threads, so each add takes a lock on the list. The
            // handler is removed even when the action throws.
            EventHandler<LogMessageEventArgs> handler = (s, e) => { lock (logged) logged.Add(e); };
            Log.MessageWritten += handler;
            try { run(); }
            finally { Log.MessageWritten -= handler; }
            return logged;
        }

        [Fact]
        public void ExportOpensThePageWhichCancelsItAndClosesByItsId()
        {
            var opened = new List<int>();
            var closed = new List<int>();
            // Both lists record the job ids the Scheduler reports; after cancelling, the closed
            // ids must equal the opened ones.
            Action<int> open = opened.Add, close = closed.Add;
            Scheduler.ProcessUserControlOpened += open;
            Scheduler.ProcessUserControlClosed += close;
            try
            {
                using (var folder = new ProjectFolder())
                {
                    DiskBurnerTests.Project(folder);
                    var logged = Logged(() =>
                    {
                        // The export is paused right after it starts, before its open and cancel
                        // are checked.
                        DiskBurner.Instance.Start(new BackgroundTaskList(), new M2tsExportSettings(false, false, 0, AuthoringSmoothnessFactor.SmoothnessFactor, false, ExportType.M2TS, 0));
                        DiskBurner.Instance.Ticket.Pause();
                        Assert.Equal(new[] { ProcessPage.JobId }, opened);

                        Scheduler.CancelProcess(ProcessPage.JobId);
                        // Wait returns once the cancelled job has ended, here within 60 s.
                        Assert.True(DiskBurner.Instance.Ticket.Wait(60000));
                        Assert.Equal(TorbenixProcessStatus.CANCELED, Scheduler.GetProcessStatus(ProcessPage.JobId));
                        Scheduler.CloseProcessUserControl(ProcessPage.JobId);
                        Assert.Equal(opened, closed);
                    });
                    Assert.Contains(logged, e => e.messageType == LogMessageType.Hinweis && e.longmessage.StartsWith("Export: CANCELED"));
                    // An id of -1 is expected to report WAITING after the job is closed.
                    Assert.Equal(TorbenixProcessStatus.WAITING, Scheduler.GetProcessStatus(-1));
                }
            }
            finally
            {
                Scheduler.ProcessUserControlOpened -= open;
                Scheduler.ProcessUserControlClosed -= close;
            }
        }

        [Fact]
        public void WhatAFunctionReportsReachesTheLogAndWhatIsWrittenTheLogFile()
        {
            using (var folder = new ProjectFolder())
            {
                string before = Logger.LogFile;
                // For this test, log output goes to a file in the output folder; the earlier path
                // is restored in finally.
                Logger.LogFile = Path.Combine(folder.Output, "TORBENIX.log");
                try
                {
                    ProjectManager.New("P", Project.ProjectType.File);
                    ProjectManager.AddVideoTracks(folder.Recording("film.ts")).Single().UpdateSelectedUiState();
                    var logged = Logged(() =>
                    {
                        Assert.Equal("OK", Functions.Run(new FunctionErrorScan()));
                        // Written after the scan, so it is the last message caught and the last
                        // line of the log file.
                        Log.Write(LogMessageType.Error, "sound not started");
                    });
                    Assert.Contains(logged, e => e.messageType == LogMessageType.Taskmessage && e.longmessage.StartsWith("Time: "));
                    Assert.Contains(logged, e => e.messageType == LogMessageType.Highlight && e.longmessage == "FunctionErrorScan: Finished OK");
                    Assert.Equal(LogMessageType.Error, logged.Last().messageType);
                    // The last file line ends with the message type in capitals followed by the
                    // text.
                    Assert.EndsWith("ERROR sound not started", File.ReadAllLines(Logger.LogFile).Last());
                }
                finally { Logger.LogFile = before; }
            }
        }

        [Fact]
        public void ShutdownFlagIsKeptInItsFileAndCleared()
        {
            using (var temp = new TempFolder())
            {
                string before = WriteProperty.Folder;
                WriteProperty.Folder = temp.Path;
                try
                {
                    // The flag file's path inside the redirected folder is named by the flag's id.
                    string file = temp.File(WriteProperty.ShutdownAfterEncodingId);
                    WriteProperty.TrueBool(WriteProperty.ShutdownAfterEncodingId);
                    // The file holds text that bool.Parse reads as true; truncating keeps the file
                    // but leaves it empty.
                    Assert.True(bool.Parse(File.ReadAllText(file)));
                    WriteProperty.TruncateFile(WriteProperty.ShutdownAfterEncodingId);
                    Assert.Equal(0, new FileInfo(file).Length);
                }
                finally { WriteProperty.Folder = before; }
            }
        }

        [Fact]
        public void FinishSoundPlaysTheShippedWaveAndAMissingOneIsReportedNotThrown()
        {
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FolderConversion", "data", "export_schon_fertig.wav");
            var sound = new Sound(shipped);
            // PlayAsync returns true for the shipped wave. A missing file gives false instead of
            // an exception, and both sounds are stopped and freed the same way.
            Assert.True(sound.PlayAsync(false));
            sound.StopPlaying();
            sound.ClearMemory();

            var missing = new Sound(shipped + ".missing");
            Assert.False(missing.PlayAsync(false));
            missing.StopPlaying();
            missing.ClearMemory();
        }
    }
}
