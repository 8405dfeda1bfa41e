using TORBENIX.Basics;
using Xunit;

namespace TORBENIX.Tests.Basics
{
    public class ProjectPreferencesTests
    {
        [Fact]
        public void SavedValuesAreReadBackAndUnsetOnesGiveTheDefaults()
        {
            using (var temp = new TempConfiguration())
            {
                var prefs = new ProjectPreferences();
                prefs.LastProject = "Holiday";
                prefs.BaseFolder = temp.Path;
                prefs.AutoSave = false;
                prefs.Save();

                var read = new ProjectPreferences();
                Assert.Equal("Holiday", read.LastProject);
                Assert.Equal(temp.Path, read.BaseFolder);
                Assert.False(read.AutoSave);
                Assert.Equal("NameUp", read.ListOrder);
                Assert.True(read.EnableProjectMode);
                Assert.False(read.OpenLastProject);
            }
        }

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
