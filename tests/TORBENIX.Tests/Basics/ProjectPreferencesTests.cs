/*
 * Both preference objects are made before either saves. The project preferences' later save must
 * keep the output folder that the program preferences saved in between, and new objects read both
 * values back.
 */
using TORBENIX.Basics;
using Xunit;

namespace TORBENIX.Tests.Basics
{
    public class ProjectPreferencesTests
    {
        [Fact]
        public void ASaveKeepsWhatOtherPreferencesSavedMeanwhile()
        {
            using (var temp = new TempConfiguration())
            {
                var projects = new ProjectPreferences();
                var program = new ProgramPreferences();
                program.OutputFolder = temp.Path;
                program.Save();

                projects.LastProject = "Holiday";
                projects.Save();

                Assert.Equal(temp.Path, new ProgramPreferences().OutputFolder);
                Assert.Equal("Holiday", new ProjectPreferences().LastProject);
            }
        }
    }
}
