using System;
using System.IO;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
using TORBENIX.Function;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class CompressDvdTests
    {
        [Fact]
        public void FolderThatFitsIsWrittenToTheTargetAndOneTooLargeFails()
        {
            using (var temp = new TempFolder())
            {
                string videoTs = Directory.CreateDirectory(temp.File("DVD/VIDEO_TS")).FullName;
                var vob = new byte[1536 * 1024];
                new Random(7).NextBytes(vob);
                File.WriteAllBytes(Path.Combine(videoTs, "VTS_01_1.VOB"), vob);
                var compress = (ITorbenixProcess)Activator.CreateInstance(typeof(FunctionBase).Assembly.GetType("TORBENIX.Function.FunctionCompressDvd"));

                compress.Start(temp.File("DVD"), temp.File("small"), 1);
                Assert.NotEqual("OK", compress.StatusMsg());
                Assert.False(Directory.Exists(temp.File("small")));

                compress.Start(temp.File("DVD"), temp.File("fits"), 2);
                Assert.Equal("OK", compress.StatusMsg());
                Assert.Equal(vob, File.ReadAllBytes(temp.File("fits/VIDEO_TS/VTS_01_1.VOB")));
            }
        }
    }
}
