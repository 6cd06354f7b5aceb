/*
 * Renders a static fallback page for the discussion feature; nothing from the model is written
 * into the markup. It shows a message that the device is offline or the servers could not be
 * reached, and a Back button. Instead of navigating, the button's script sends a
 * dismiss-modal-dialog message through SatoriProtocolHelper. The embedded stylesheet hides the
 * build number and recolors the page around a single accent color.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System.Linq;

    public class DiscussionExternal : RazorBase
    {
        public override void Execute()
        {
            _ = GetModel<DiscussionExternalPageViewModel>().Session;

            // The body and #status-bar share one background color, and .main is made transparent
            // so that color fills the whole page. The same value on #cancel-button and
            // .error-message blends them into it, so changing the accent means editing all four
            // places.
            WriteLiteral(
                "\r\n<style type=\"text/css\">\r\n" +
                "    /* Remove build number from footer on this page */\r\n" +
                "    #build-number { display:none; }\r\n" +
                "\r\n" +
                "    body {\r\n" +
                "        background-color: #ff9300;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    #status-bar {\r\n" +
                "        background-color: #ff9300;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .main {\r\n" +
                "        background-color: transparent;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    #button-container {\r\n" +
                "        margin-top:20px;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    #cancel-button {\r\n" +
                "        width: 130px;\r\n" +
                "        background-color: #ff9300;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .error-message {\r\n" +
                "        background-color:#ff9300;\r\n" +
                "        color:#ffffff;\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    .error-message a {\r\n" +
                "        color:white;\r\n" +
                "        border-bottom:dotted 1px white;\r\n" +
                "    }\r\n" +
                "</style>\r\n" +
                "\r\n" +
                "<script>\r\n" +
                "\r\n" +
                "    function cancel() {\r\n" +
                "        SatoriProtocolHelper.sendDismissModalDialogMessage();\r\n" +
                "    }\r\n" +
                "\r\n" +
                "</script>\r\n" +
                "\r\n");

            // The form's action is "#" and its onsubmit returns false, so the form never submits.
            // The Back button is type="button", so it does not trigger a submit either; its click
            // handler is the page's only action.
            WriteLiteral(
                "<div class=\"main\">\r\n" +
                "    <div class=\"special-workflow\">\r\n" +
                "        <form class=\"pure-form pure-form-stacked\" action=\"#\" onsubmit=\"return false;\">\r\n" +
                "\r\n" +
                "            <h1>Discussion</h1>\r\n" +
                "\r\n" +
                "            <div class=\"error-message\">\r\n" +
                "                <p>\r\n" +
                "                    Uh oh. It looks like either you are <b>offline</b>, or we were unable to reach the Satori Reader servers. \r\n" +
                "                </p>\r\n" +
                "                <p>\r\n" +
                "                    Please make sure you have an active connection to the internet and try again. \r\n" +
                "                </p>\r\n" +
                "                <p>\r\n" +
                "                    If you still have trouble, please contact us at <a href=\"mailto:support@reader-support.example\">support@reader-support.example</a> for speedy assistance.\r\n" +
                "                </p>\r\n" +
                "            </div>\r\n" +
                "            \r\n" +
                "            <div id=\"button-container\">\r\n" +
                "                <button type=\"button\" class=\"pure-button cancel\" id=\"cancel-button\" onclick=\"cancel();\">Back</button>\r\n" +
                "            </div>\r\n" +
                "            \r\n" +
                "            <div class=\"bottom-spacer\"></div>\r\n" +
                "        </form>\r\n" +
                "    </div>\r\n" +
                "</div>\r\n" +
                "\r\n");
        }
    }
}
