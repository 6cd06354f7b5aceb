namespace QuaviLio.SatoriReader.Mobile.Razor
{
    /// <summary>
    /// A page of the web site shown in a modal: its content is fetched through
    /// /api/modal-web-content once the page has loaded, and Close dismisses the modal.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class ModalWebContent : RazorBase
    {
#line hidden
        public override void Execute()
        {
            ModalWebContentPageViewModel model = GetModel<ModalWebContentPageViewModel>();

            // The url is already url-encoded, so it is one path segment of the api call.
            WriteLiteral(
                "\r\n<script>\r\n" +
                "    function init() {\r\n" +
                "        var container = document.getElementById(\"modal-web-content\");\r\n" +
                "        var onDone = function (state, status, responseText) {\r\n" +
                "            var parsed = (responseText == null) ? null : JSON.parse(responseText);\r\n" +
                "            if (status == 200 && parsed != null && parsed.success == true) {\r\n" +
                "                $(container).html(parsed.result);\r\n" +
                "            }\r\n" +
                "            else {\r\n" +
                "                $(container).html(\"<p class=\\\"error-message\\\"></p>\");\r\n" +
                "                $(container).find(\"p\").text((parsed != null && parsed.message) ? parsed.message : \"Could not load this content. Please try again later.\");\r\n" +
                "            }\r\n" +
                "        }\r\n" +
                "        new AjaxHelper().send(\"get\", \"/api/modal-web-content/");
            Write(model.UrlToLoadUrlEncoded);
            WriteLiteral(
                "\", null, null, null, null, null, onDone, window, 0);\r\n" +
                "    }\r\n" +
                "\r\n" +
                "    function cancel() {\r\n" +
                "        SatoriProtocolHelper.sendDismissModalDialogMessage();\r\n" +
                "    }\r\n" +
                "</script>\r\n" +
                "\r\n" +
                "<div class=\"main\">\r\n" +
                "    <div class=\"content-safe\">\r\n" +
                "        <div class=\"content-no-control-panel\">\r\n" +
                "            <div id=\"modal-web-content\">Loading...</div>\r\n" +
                "            <div id=\"button-container\">\r\n" +
                "                <button type=\"button\" class=\"pure-button cancel\" id=\"cancel-button\" onclick=\"cancel();\">Close</button>\r\n" +
                "            </div>\r\n" +
                "            <div class=\"bottom-spacer\"></div>\r\n" +
                "        </div>\r\n" +
                "    </div>\r\n" +
                "</div>\r\n");
        }
    }
}
