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
    }
}
