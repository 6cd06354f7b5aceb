namespace QuaviLio.SatoriReader.Mobile.Razor
{
    /// <summary>
    /// The device's log, with buttons to send it to support or clear it.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class Logs : RazorBase
    {
#line hidden
        public override void Execute()
        {
            LogsPageViewModel model = GetModel<LogsPageViewModel>();

            // A post with no body uploads the log; a delete clears it.
            WriteLiteral(
                "\r\n<script>\r\n" +
                "    function sendLogs(verb) {\r\n" +
                "        var result = document.getElementById(\"LogsResult\");\r\n" +
                "        var onDone = function (state, status, responseText) {\r\n" +
                "            var parsed = (responseText == null) ? null : JSON.parse(responseText);\r\n" +
                "            if (status == 200 && parsed != null && parsed.success == true) {\r\n" +
                "                showSuccessMessage(result, parsed.message);\r\n" +
                "                if (verb == \"delete\") { $(\"#log-text\").text(\"\"); }\r\n" +
                "            }\r\n" +
                "            else {\r\n" +
                "                showErrorMessage(result, (parsed != null && parsed.message) ? parsed.message : \"Unable to complete the request. Please try again.\");\r\n" +
                "            }\r\n" +
                "        }\r\n" +
                "        new AjaxHelper().send(verb, \"/api/logs\", null, null, null, null, null, onDone, window, 0);\r\n" +
                "    }\r\n" +
                "</script>\r\n" +
                "\r\n" +
                "<div class=\"main\">\r\n" +
                "    <div class=\"content-safe\">\r\n" +
                "        <div class=\"content-no-control-panel preferences\">\r\n" +
                "            <h1>Logs</h1>\r\n" +
                "            <div class=\"alert\" id=\"LogsResult\"></div>\r\n" +
                "            <button type=\"button\" class=\"pure-button pure-button-primary\" onclick=\"sendLogs('post');\">Send Logs to Support</button>\r\n" +
                "            <button type=\"button\" class=\"pure-button\" onclick=\"sendLogs('delete');\">Clear Logs</button>\r\n" +
                "            <pre id=\"log-text\" style=\"white-space:pre-wrap;font-size:11px;\">");
            Write(model.LogText);
            WriteLiteral(
                "</pre>\r\n" +
                "        </div>\r\n" +
                "    </div>\r\n" +
                "</div>\r\n");
        }
    }
}
