/*
 * Renders the discussion index: four fixed topics, each written as a heading link followed by a
 * caption. Execute writes the surrounding markup and picks one destination page from the model.
 * WriteTopic then writes each entry with that destination and passes the topic name as the
 * DISCUSSION_TOPIC_NAME navigation parameter.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    using System.Linq;

    public class Discussion : RazorBase
    {
        public override void Execute()
        {
            DiscussionPageViewModel model = GetModel<DiscussionPageViewModel>();
            _ = model.Session;

            WriteLiteral(
                "\r\n\r\n<script>\r\n" +
                "\r\n" +
                "    function init() {\r\n" +
                "\r\n" +
                "    }\r\n" +
                "    \r\n" +
                "</script>\r\n" +
                "<style>\r\n" +
                "    .discussion-topic {\r\n" +
                "        margin-bottom:4px;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .discussion-caption {\r\n" +
                "        margin-top:0;\r\n" +
                "    }\r\n" +
                "</style>\r\n" +
                "\r\n" +
                "<div class=\"main\">\r\n" +
                "    <div class=\"content-safe\">\r\n" +
                "        <div class=\"content-no-control-panel\">\r\n" +
                "\r\n");

            // When UseSatoriComment is true the links go to the in-app discussion page, otherwise
            // to the external one; all four topics share this single target.
            PageIdentifier target = model.UseSatoriComment
                ? PageIdentifier.DiscussionSpecial
                : PageIdentifier.DiscussionExternal;

            // The order of these calls sets the order of topics on the page; each topic string
            // serves as both the link text and the parameter value the target page receives.
            WriteTopic(target, "Announcements", "Announcements from the Satori Reader team.");
            WriteTopic(target, "Questions", "Got a question about some aspect of Satori Reader? Ask us here!");
            WriteTopic(target, "Feedback", "Share ideas for making Satori Reader better and feedback on usability, etc.");
            WriteTopic(target, "Bugs", "Is something not working quite right? Let us know here.");

            WriteLiteral(
                "\r\n" +
                "        </div>\r\n" +
                "    </div>\r\n" +
                "</div>\r\n");
        }

        /// <summary>
        /// Writes one topic entry, so it must be called after Execute opens the content div and
        /// before the closing literal, or the entry lands outside the container.
        /// </summary>
        private void WriteTopic(PageIdentifier target, string topic, string caption)
        {
            WriteLiteral("                <h2 class=\"discussion-topic\"><a");
            WriteAttribute("href", " href=\"", "\"", new[]
            {
                Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(target, PageParameters.DISCUSSION_TOPIC_NAME, topic), false)
            });
            WriteLiteral(">" + topic + "</a></h2>\r\n");
            WriteLiteral("                <p class=\"discussion-caption\">" + caption + "</p>\r\n");
        }
    }
}
