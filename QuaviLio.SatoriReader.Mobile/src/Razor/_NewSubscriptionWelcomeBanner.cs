namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;

    /// <summary>
    /// Thanks a user who has just subscribed; shown above the series list.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class _NewSubscriptionWelcomeBanner : RazorBase
    {
#line hidden
        public override void Execute()
        {
            WriteLiteral(
                "\r\n<div class=\"tour\" id=\"new-subscription-banner\">\r\n" +
                "    <div class=\"content-safe\">\r\n" +
                "        <div class=\"tour-content\">\r\n" +
                "            <div class=\"tour-content-logo\"></div>\r\n" +
                "            <div class=\"tour-content-message\">\r\n" +
                "                <h6>Thank you for subscribing!</h6>\r\n" +
                "                <p>\r\n" +
                "                    Every series is now open to you. To make the most of it, set your kanji knowledge on the <a");
            WriteAttribute("href", " href=\"", "\"", Tuple.Create("", (object)HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Preferences), false));
            WriteLiteral(
                ">Preferences</a> page, then pick a story below.\r\n" +
                "                </p>\r\n" +
                "            </div>\r\n" +
                "            <div style=\"clear:both;\"></div>\r\n" +
                "            <button class=\"noselect tour-content-button tour-content-next-button\" onclick=\"$('#new-subscription-banner').slideUp(300);\">Got it</button>\r\n" +
                "            <div style=\"clear:both;\"></div>\r\n" +
                "        </div>\r\n" +
                "    </div>\r\n" +
                "</div>\r\n");
        }
    }
}
