/*
 * Renders a single discussion topic. The model's Topic and HighlightedCommentID are written into
 * an init script that calls loadDiscussion. Unless the configuration failed to load, they also
 * feed a topic heading and a DiscussionViewModel, which the _Discussion partial renders inside the
 * content div.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using QuaviLio.Meltetec.Common;

    public class DiscussionSpecial : RazorBase
    {
        public override void Execute()
        {
            DiscussionSpecialPageViewModel model = GetModel<DiscussionSpecialPageViewModel>();
            _ = model.Session;

            WriteLiteral(
                "\r\n\r\n<script>\r\n" +
                "\r\n" +
                "    function init() {\r\n" +
                "        loadDiscussion('");
            // Both values are placed inside single-quoted JavaScript string literals, so
            // loadDiscussion receives them as strings.
            Write(model.Topic);
            WriteLiteral("', '");
            Write(model.HighlightedCommentID);
            WriteLiteral(
                "');\r\n" +
                "    }\r\n" +
                "    \r\n" +
                "</script>\r\n" +
                "<style>\r\n" +
                "\r\n" +
                "</style>\r\n" +
                "\r\n" +
                "<div class=\"main\">\r\n" +
                "    <div class=\"content-safe\">\r\n" +
                "        <div class=\"content-no-control-panel\">\r\n" +
                "\r\n");

            // On a configuration error only the apology panel replaces the heading and partial;
            // the init script above is still emitted.
            if (model.ErrorLoadingConfiguration)
            {
                WriteLiteral(
                    "                <div id=\"discussion-configuration-result\" class=\"alert\">\r\n" +
                    "                    Our apologies. We were unable to load the discussion right now. \r\n" +
                    "                    Please try again or contact support@reader-support.example for help.</div>\r\n");
            }
            else
            {
                WriteLiteral("                <h2 class=\"discussion-topic\">");
                Write(model.Topic);
                WriteLiteral("</h2>\r\n");

                // The third argument is fixed at false, and the last flag is true only when the
                // effective theme is Theme.Dark.
                DiscussionViewModel discussionModel = new DiscussionViewModel(
                    model.Topic,
                    model.HighlightedCommentID,
                    false,
                    model.EffectiveTheme == Theme.Dark);
                RenderPartial<_Discussion, DiscussionViewModel>(new _Discussion(), discussionModel);
            }

            WriteLiteral(
                "\r\n" +
                "\r\n" +
                "        </div>\r\n" +
                "    </div>\r\n" +
                "</div>\r\n");
        }
    }
}
