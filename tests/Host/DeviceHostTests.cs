using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.AndroidHost;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.Tests.Mobile;
using Xunit;

namespace QuaviLio.Tests.Host
{
    /// <summary>
    /// The example that plays the device (stubs/AndroidHost), fed commands as a user would type them.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class DeviceHostTests
    {
        [Fact]
        public async Task ShowsWelcomeThenSignInAndBackEndsAtTheExitDialog()
        {
            await AppLayerTests.CreateApplicationAsync(signedIn: false);
            await NavigationManager.Main.ClearAsync();
            var output = new StringWriter();

            // The app's last activity finishing ends the host, so the html command is never read.
            new DeviceHost(output).Run(new StringReader("tap satori://nav/signin\nback\nback\nbutton Exit\nhtml\n"));

            var shown = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries)
                .Where(line => !line.StartsWith("notification")).Select(line => Regex.Replace(line, @" \(\d+ chars\)$", ""));
            Assert.Equal(new[]
            {
                "activity: BrowserActivity",
                "page: Welcome",
                "page: Sign in",
                "page: Welcome",
                "dialog: Exit Satori Reader? Really exit Satori Reader? [Exit] [Cancel]",
                "closed: BrowserActivity",
            }, shown);
        }
    }
}
