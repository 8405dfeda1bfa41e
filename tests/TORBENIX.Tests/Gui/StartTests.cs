using System.IO;
using TORBENIX.Basics;
using TORBENIX.Services;
using VendorServices;
using Xunit;

namespace TORBENIX.Tests.Gui
{
    public class StartTests
    {
        [Fact]
        public void TheUpdateCheckAsksTheServiceOfTheSettingAndReadsItsAnswer()
        {
            using (var temp = new TempConfiguration())
            using (var service = new UpdateServiceStandIn())
            {
                Assert.Null(UpdateService.Ask(new ProgramPreferences().UpdateService, "1.0"));

                var prefs = new ProgramPreferences();
                prefs.UpdateService = service.Url;
                prefs.Save();
                string url = new ProgramPreferences().UpdateService;
                Assert.Null(UpdateService.Ask(url, "1.0"));

                service.Answer = "http://127.0.0.1/setup.exe\r\nhttp://127.0.0.1/release.html\r\n";
                UpdateOffer offer = UpdateService.Ask(url, "1.0");
                Assert.Equal("http://127.0.0.1/setup.exe", offer.DownloadUrl);
                Assert.Equal("http://127.0.0.1/release.html", offer.ReleasePage);
            }
        }

        [Fact]
        public void TheFoldersOfThePreferencesAreKeptBesideTheProjectFolder()
        {
            using (var temp = new TempConfiguration())
            {
                var projects = new ProjectPreferences();
                projects.BaseFolder = temp.File("projects");
                projects.Save();
                var prefs = new ProgramPreferences();
                prefs.OutputFolder = temp.File("out");
                prefs.AuthoringFolder = temp.File("auth");
                prefs.Save();

                Assert.Equal(temp.File("projects"), new ProjectPreferences().BaseFolder);
                var read = new ProgramPreferences();
                Assert.Equal(temp.File("out"), read.OutputFolder);
                Assert.Equal(temp.File("auth"), read.AuthoringFolder);
                Assert.Equal("", read.TempFolder);
                Assert.False(read.TermsAccepted);
            }
        }

        [Fact]
        public void TheLoggerAppendsToTheLogFile()
        {
            using (var temp = new TempConfiguration())
            {
                string before = Logger.LogFile;
                Logger.LogFile = temp.File(Path.Combine("log", "TORBENIX.log"));
                try
                {
                    Messages.logger.Info("Starting MainWindow() constructor.");
                    Messages.logger.Info("Launching Updateer");
                    string[] lines = File.ReadAllLines(Logger.LogFile);
                    Assert.Equal(2, lines.Length);
                    Assert.EndsWith("INFO Launching Updateer", lines[1]);
                }
                finally { Logger.LogFile = before; }
            }
        }
    }
}
