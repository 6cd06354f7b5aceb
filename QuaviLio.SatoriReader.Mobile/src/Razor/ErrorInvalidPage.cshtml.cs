/*
 * Renders the generic error page. It lets the user post device logs, links to a log viewer, and
 * offers a way back whose target depends on whether the model carries a session. The inline
 * sendLogs script drives the send: it disables the button while the request runs. It then reports
 * success, or the server's message, in the SendDeviceLogsResult panel, and restores the button
 * only on failure.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    using QuaviLio.Meltetec.Common;

    public class ErrorInvalidPage : RazorBase
    {
        public override void Execute()
        {
            // The session is the only model value the page uses, and it may be null.
            UserSession session = GetModel<ErrorInvalidPageViewModel>().Session;

            // The result panel starts hidden through CSS, and showSuccessMessage or
            // showErrorMessage fill it in. onDone counts as success only status 200 with a parsed
            // body whose success field is true. A null responseText skips parsing. On failure it
            // shows parsed.message when a body was parsed, otherwise a fixed retry text. After a
            // success the button stays disabled with the label Logs Sent, so it cannot be pressed
            // again. After a failure the original label returns and the button is enabled again.
            WriteLiteral(
                "\r\n\r\n<style>\r\n" +
                "    #SendDeviceLogsResult {\r\n" +
                "        display: none;\r\n" +
                "        margin-top: 20px;\r\n" +
                "    }\r\n" +
                "</style>\r\n" +
                "\r\n" +
                "<script>\r\n" +
                "\r\n" +
                "\r\n" +
                "    function sendLogs() {\r\n" +
                "        var button = document.getElementById(\"SendDeviceLogs\");\r\n" +
                "        var result = document.getElementById(\"SendDeviceLogsResult\");\r\n" +
                "        var originalButtonText = button.innerHTML;\r\n" +
                "\r\n" +
                "        var onBegin = function (state) {\r\n" +
                "            showSuccessMessage(result, \"Working...\");\r\n" +
                "            button.innerHTML = \"Working...\";\r\n" +
                "            button.disabled = true;\r\n" +
                "        }\r\n" +
                "\r\n" +
                "        var onDone = function (state, status, responseText) {\r\n" +
                "            var parsed = (responseText == null) ? null : JSON.parse(responseText);\r\n" +
                "            if (status == 200 && parsed != null && parsed.success == true) {\r\n" +
                "                showSuccessMessage(result, \"Successfully sent logs. <b>Thank you!</b> We'll do our best to fix this promptly.\");\r\n" +
                "                button.innerHTML = \"Logs Sent\"\r\n" +
                "            }\r\n" +
                "            else {\r\n" +
                "                showErrorMessage(result, (parsed != null) ? parsed.message : \"Unable to send logs. Please try again.\");\r\n" +
                "                button.innerHTML = originalButtonText;\r\n" +
                "                button.disabled = false;\r\n" +
                "            }   \r\n" +
                "\r\n" +
                "            \r\n" +
                "        }\r\n" +
                "\r\n" +
                "        var ajax = new AjaxHelper();\r\n" +
                "        ajax.send(\"POST\", \"/api/logs\", null, null, onBegin, null, null, onDone, window, 0);\r\n" +
                "    }\r\n" +
                "    \r\n" +
                "</script>\r\n" +
                "\r\n");

            WriteLiteral(
                "<div class=\"main\">\r\n" +
                "    <div class=\"content-safe\">\r\n" +
                "        <div class=\"content-no-control-panel preferences\">\r\n" +
                "\r\n" +
                "            <h2>Error</h2>\r\n" +
                "            <p>\r\n" +
                "                Whoa! So sorry&mdash;something happened and we weren't sure how to recover.\r\n" +
                "            </p>\r\n" +
                "            <p>\r\n" +
                "                We'd like to know more about what happened so we can fix the issue. \r\n" +
                "                If you'd be so kind, please use button below to send us your device logs.\r\n" +
                "                (The logs contain basic diagnostic information. \r\n" +
                "                If you like, you can examine them <a");
            // The "here" link navigates to the Logs page so the user can look at the logs before
            // sending them.
            WriteAttribute("href", " href=\"", "\"", new[]
            {
                Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Logs), false)
            });
            // The button id and the result div id must match the ids that sendLogs looks up with
            // getElementById, or the script cannot find its elements.
            WriteLiteral(
                ">here</a>.)\r\n" +
                "                Thank you in advance for helping us to make Satori Reader better.\r\n" +
                "            </p>\r\n" +
                "            <div id=\"SendDeviceLogsResult\" class=\"alert\"></div>\r\n" +
                "            <button id=\"SendDeviceLogs\" type=\"button\" class=\"pure-button pure-button-primary\" onclick=\"sendLogs();\">Send Logs to Developer</button>\r\n" +
                "\r\n" +
                "            <br />&nbsp;<br />\r\n" +
                "\r\n");

            // With a session the button returns to the All Series page; without one it goes to the
            // welcome page and is labelled Return to Top.
            if (session != null)
            {
                WriteLiteral("                <a type=\"button\" class=\"pure-button pure-button-primary\"");
                WriteAttribute("href", " href=\"", "\"", new[]
                {
                    Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series), false)
                });
                WriteLiteral(">Return to All Series Page</a>\r\n");
            }
            else
            {
                WriteLiteral("                <a type=\"button\" class=\"pure-button pure-button-primary\"");
                WriteAttribute("href", " href=\"", "\"", new[]
                {
                    Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Welcome), false)
                });
                WriteLiteral(">Return to Top</a>\r\n");
            }

            WriteLiteral(
                "        </div>\r\n" +
                "    </div>\r\n" +
                "</div>");
        }
    }
}
