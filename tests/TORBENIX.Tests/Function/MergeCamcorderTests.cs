/*
 * Runs the camcorder merge function, found by name through reflection, on a project of two
 * recordings marked with one device type. It checks that both the merged file and the single
 * output file hold the two parts joined in order.
 */
using System;
using System.IO;
using System.Linq;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.Function;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class MergeCamcorderTests
    {
        [Fact]
        public void PartsOfTheRecordingAreJoinedAndCutAsOneFile()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                string first = folder.Recording("MOVIE001.ts", 4), second = folder.Recording("MOVIE002.ts", 6);
                ProjectManager.AddVideoTracks(new[] { first, second }).ForEach(t => t.DeviceType = DeviceTypes.SONY);
                // Activator needs a public parameterless constructor on the type it finds.
                var merge = (ITorbenixProcess)Activator.CreateInstance(typeof(FunctionBase).Assembly.GetType("TORBENIX.Function.FunctionMergeCamcorderRecordings"));

                var ticket = TaskManager.Start("Merge", merge, SchedulerPrio.CUSTOM_LOW, null, folder.Projects, null, null);

                Assert.True(ticket.Wait(10000));
                Assert.Equal("OK", merge.StatusMsg());
                Assert.Equal(TorbenixProcessStatus.Finished, ticket.Status);
                // The expected bytes are the first part followed by the second, with nothing added
                // between them.
                var joined = File.ReadAllBytes(first).Concat(File.ReadAllBytes(second)).ToArray();
                Assert.Equal(joined, File.ReadAllBytes(FunctionMergeCamcorderRecordingsHelper.LastMergedFilename));
                Assert.Equal(joined, File.ReadAllBytes(Directory.GetFiles(folder.Output).Single()));
            }
        }
    }
}
