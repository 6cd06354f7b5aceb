using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.Tests.Mobile;
using Xunit;

namespace QuaviLio.Tests.Pages
{
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class PageRenderingTests
    {
        [Fact]
        public async Task APageRendersInItsLayoutWithTextEncodedAndTheNavGivenThePageModel()
        {
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: true);
            application.Engine.UserManager.CurrentUserSession.FirstName = "Ann & <Bo>";
            await application.Engine.Logger.LogInfoAsync("PageRenderingTests", "<script>x</script>");

            var content = await application.Content.RenderWebContent(PageIdentifier.Logs);
            string html = content.Html;

            Assert.Equal(PageIdentifier.Logs, content.PageIdentifier);
            Assert.DoesNotContain("{RenderBody}", html);
            // The layout's body tag carries the page's theme (the default, light), the nav partial
            // shows the page's session, and the body follows them inside the layout.
            int bodyTag = html.IndexOf("<body class=\"theme-light\"");
            int navName = html.IndexOf("Ann &amp; &lt;Bo&gt;");
            int heading = html.IndexOf("<h1>Logs</h1>");
            Assert.True(0 < bodyTag && bodyTag < navName && navName < heading && heading < html.IndexOf("</body>"));
            Assert.Contains("&lt;script&gt;x&lt;/script&gt;", html);
            Assert.DoesNotContain("<script>x</script>", html);
        }
    }
}
