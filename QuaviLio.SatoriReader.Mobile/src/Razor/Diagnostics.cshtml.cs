/*
 * Renders a diagnostics page for the series test image. It prints the model's relative image path,
 * the full external path that HtmlRenderHelpers derives from it, and the model's flag for whether
 * the file exists locally. It then embeds an img tag pointing at that full path, so a failed load
 * shows up next to the text.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;

    public class Diagnostics : RazorBase
    {
        public override void Execute()
        {
            DiagnosticsPageViewModel model = GetModel<DiagnosticsPageViewModel>();
            _ = model.Session;

            WriteLiteral(
                "\r\n<div class=\"main\">\r\n" +
                "    <div class=\"content-safe\">\r\n" +
                "        <div class=\"content-no-control-panel preferences\">\r\n" +
                "\r\n" +
                "            <h1>Diagnostics</h1>\r\n" +
                "            <h2>Series image</h2>\r\n" +
                "            <div>");
            Write(model.TestSeriesImagePath);
            WriteLiteral("</div>\r\n            <div>");
            // The same conversion feeds the img src below, so the printed path matches the URL the
            // image is actually requested from.
            Write(HtmlRenderHelpers.GetFullExternalImagePath(model.TestSeriesImagePath));
            WriteLiteral("</div>\r\n            <div>File reports present locally: ");
            Write(model.TestSeriesImageExistsLocally);
            WriteLiteral(".</div>\r\n            <img");
            WriteAttribute("src", " src=\"", "\"", new[]
            {
                Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GetFullExternalImagePath(model.TestSeriesImagePath), false)
            });
            WriteLiteral(
                " />\r\n" +
                "\r\n" +
                "        </div>\r\n" +
                "    </div>\r\n" +
                "</div>");
        }
    }
}
