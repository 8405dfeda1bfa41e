using System.Collections.Generic;
using TORBENIX.Function;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class ExportSettingsTests
    {
        [Fact]
        public void ProfilesAndQuickExportsAreReadBackFromTheirXmlFiles()
        {
            string profiles = SaveRecodeProfile.FilePath, quick = SaveQuickExport.FilePath;
            using (var temp = new TempFolder())
            {
                try
                {
                    SaveRecodeProfile.FilePath = temp.File("data/profiles.xml");
                    SaveQuickExport.FilePath = temp.File("data/quick.xml");
                    Assert.Empty(SaveRecodeProfile.Load());
                    SaveRecodeProfile.Save(new List<RecodeProfileSetting> { new RecodeProfileSetting
                    {
                        ProfileName = "HD", CodecType = RecodeProfileSetting.CODEC_TYPE.H265,
                        DataRateMode = RecodeProfileSetting.DATARATE_MODE.LOW, ResolutionX = 1280
                    } });
                    SaveQuickExport.Save(new List<QuickExportSetting> { new QuickExportSetting { NameExport = "Stick", SplitSize = 4L << 30, RecodeProf = "HD" } });

                    SaveRecodeProfile.FilePath = temp.File("data/profiles.xml");
                    SaveQuickExport.FilePath = temp.File("data/quick.xml");
                    var profile = Assert.Single(SaveRecodeProfile.Load());
                    var export = Assert.Single(SaveQuickExport.Load());
                    Assert.Equal(RecodeProfileSetting.CODEC_TYPE.H265, profile.CodecType);
                    Assert.Equal(RecodeProfileSetting.DATARATE_MODE.LOW, profile.DataRateMode);
                    Assert.Equal(1280, profile.ResolutionX);
                    Assert.Equal(4L << 30, export.SplitSize);
                    Assert.Equal(profile.ProfileName, export.RecodeProf);
                }
                finally
                {
                    SaveRecodeProfile.FilePath = profiles;
                    SaveQuickExport.FilePath = quick;
                }
            }
        }
    }
}
