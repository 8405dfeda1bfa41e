/*
 * Checks that the update check asks the service whose address is saved in the program preferences,
 * and that a two-line answer becomes an offer with a download address and a release page.
 */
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
                // While the preference still holds its default, Ask gives no offer.
                Assert.Null(UpdateService.Ask(new ProgramPreferences().UpdateService, "1.0"));

                var prefs = new ProgramPreferences();
                prefs.UpdateService = service.Url;
                prefs.Save();
                // Reading the address through a fresh ProgramPreferences shows that Save stored
                // it, not just the prefs object.
                string url = new ProgramPreferences().UpdateService;
                Assert.Null(UpdateService.Ask(url, "1.0"));

                // The first answer line becomes DownloadUrl and the second becomes ReleasePage.
                service.Answer = "http://127.0.0.1/setup.exe\r\nhttp://127.0.0.1/release.html\r\n";
                UpdateOffer offer = UpdateService.Ask(url, "1.0");
                Assert.Equal("http://127.0.0.1/setup.exe", offer.DownloadUrl);
                Assert.Equal("http://127.0.0.1/release.html", offer.ReleasePage);
            }
        }
    }
}
