using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
using TORBENIX.Function;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Function
{
    /// <summary>What the process page calls: the Scheduler, the log, the flags, the sound.</summary>
    public class ProcessPageTests
    {
        private static List<LogMessageEventArgs> Logged(Action run)
        {
            var logged = new List<LogMessageEventArgs>();
            EventHandler<LogMessageEventArgs> handler = (s, e) => { lock (logged) logged.Add(e); };
            Log.MessageWritten += handler;
            try { run(); }
            finally { Log.MessageWritten -= handler; }
            return logged;
        }

        [Fact]
        public void JobOpenedOnThePageIsCancelledAndClosedByItsId()
        {
            var opened = new List<int>();
            var closed = new List<int>();
            Action<int> open = opened.Add, close = closed.Add;
            Scheduler.ProcessUserControlOpened += open;
            Scheduler.ProcessUserControlClosed += close;
            try
            {
                var logged = Logged(() =>
                {
                    var ticket = TaskManager.Start("Export", new RunnerTests.Blocking(), SchedulerPrio.CUSTOM_LOW);
                    int id = Scheduler.OpenProcessUserControl(ticket);
                    Assert.Equal(new[] { id }, opened);
                    Assert.Equal(id, StaticProgress.ThreadId);

                    Scheduler.CancelProcess(StaticProgress.ThreadId);
                    Assert.True(ticket.Wait(5000));
                    Assert.Equal(TorbenixProcessStatus.CANCELED, Scheduler.GetProcessStatus(id));
                    Scheduler.CloseProcessUserControl(id);
                    Assert.Equal(new[] { id }, closed);
                });
                Assert.Contains(logged, e => e.messageType == LogMessageType.Hinweis && e.longmessage.StartsWith("Export: CANCELED"));
                Assert.Equal(TorbenixProcessStatus.WAITING, Scheduler.GetProcessStatus(-1));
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
                Logger.LogFile = Path.Combine(folder.Output, "TORBENIX.log");
                try
                {
                    ProjectManager.New("P", Project.ProjectType.File);
                    ProjectManager.AddVideoTracks(folder.Recording("film.ts")).Single().UpdateSelectedUiState();
                    var logged = Logged(() =>
                    {
                        Assert.Equal("OK", Functions.Run(new FunctionErrorScan()));
                        Log.Write(LogMessageType.Error, "sound not started");
                    });
                    Assert.Contains(logged, e => e.messageType == LogMessageType.Taskmessage && e.longmessage.StartsWith("Time: "));
                    Assert.Contains(logged, e => e.messageType == LogMessageType.Highlight && e.longmessage == "FunctionErrorScan: Finished OK");
                    Assert.Equal(LogMessageType.Error, logged.Last().messageType);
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
                    string file = temp.File(WriteProperty.ShutdownAfterEncodingId);
                    WriteProperty.TrueBool(WriteProperty.ShutdownAfterEncodingId);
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
