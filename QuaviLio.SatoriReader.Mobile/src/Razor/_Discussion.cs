/*
 * Renders the discussion area. It writes a style rule, a script and a container div. On the
 * client, loadDiscussion fetches /api/discussion-configuration/ plus the topic through AjaxHelper.
 * It then either starts the Satori comment widget or navigates to the external Disqus page, and it
 * shows an error message in the result div if the request fails. The container gets the dark class
 * in dark mode and can also hold a Load Discussion button.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;

    public class _Discussion : RazorBase
    {
        public override void Execute()
        {
            var Model = GetModel<DiscussionViewModel>();

WriteLiteral("\r\n<style>\r\n    #discussion-configuration-result {\r\n        display:none;" +
"\r\n        margin-top:20px;\r\n    }\r\n</style>\r\n<!-- <script type=\"text/javasc" +
"ript\" src=\"https://discussion-widget.example/js/loader.js\"></script> -->\r\n<script>\r\n " +
"   ");



WriteLiteral(@"
    
    // Satori Comment 
    var satoriCommentContainerId = 'discussion';

    function loadDiscussion() {
        loadDiscussionConfiguration();
    }

    function loadDiscussionConfiguration() {
        var topic = '");


               // The topic is JavaScript-string-encoded before it is placed between single quotes,
               // so quotes or backslashes in it cannot end the script literal early.
               WriteLiteral(System.Web.HttpUtility.JavaScriptStringEncode(Model.TopicOrInstanceCode));

WriteLiteral("\';\r\n        var highlightedCommentId = ");


                              // A null, empty or whitespace ID becomes the JavaScript null. Any
                              // other value is encoded and quoted, so abc becomes 'abc'.
                              WriteLiteral(string.IsNullOrWhiteSpace(Model.HighlightedCommentID) ? "null" : string.Format("\'{0}\'", System.Web.HttpUtility.JavaScriptStringEncode(Model.HighlightedCommentID)));

WriteLiteral(@";

        var buttonId = ""load-discussion"";
        var resultId = ""discussion-configuration-result"";

        var button = document.getElementById(buttonId);
        var result = document.getElementById(resultId);

        // First we have to get the configuration info.
        var discussionAjax = new AjaxHelper();
        var onBegin = function (state) {
            // We don't always have a button to hide
            if (button) {
                button.innerHTML = ""Loading...""
                button.disabled = true;
            }
        }

        var onDone = function (state, status, responseText) {
            var parsed = (responseText == null) ? null : JSON.parse(responseText);
            if (status == 200 && parsed != null && parsed.success == true) {

                if (parsed.result.satoriCommentConfiguration) {
                    // Satori comment is configured for this user. Show it.
                    var config = parsed.result.satoriCommentConfiguration;
                    SatoriCommentHelper.initSatoriComment(config, satoriCommentContainerId, resultId, highlightedCommentId);
                }
                else if (parsed.result.disqusConfiguration) {

                    // Default to Disqus.
                    initDisqus(topic);
                }
            }
            else {
                // Show error
                showErrorMessage(result, (parsed != null) ? parsed.message : ""Unable to load the discussion. Please try again later."");
            }
        }

        var url = ""/api/discussion-configuration/"" + topic;
        discussionAjax.send(""get"", url, null, null, onBegin, null, null, onDone, window, 0);
    }

    function initDisqus(topic) {
        var placeholder = ""DISQUS-TOPIC-PLACEHOLDER"";
        var url = """);


               // The URL is built with a fixed placeholder in place of the topic. initDisqus then
               // swaps it for the real topic on the client, so this string must match the
               // placeholder variable in the script.
               Write(HtmlRenderHelpers.GenerateNavigationUrl(
			PageIdentifier.DiscussionExternal,
			new string[] { PageParameters.DISCUSSION_TOPIC_NAME, "DISQUS-TOPIC-PLACEHOLDER" }));

WriteLiteral(@""";
        url = url.replace(placeholder, topic);
        document.location = url;
    }

</script>

<div");

WriteLiteral(" id=\"discussion\"");

// The class attribute comes from an action that writes "dark" only when UseDarkMode is set;
// otherwise the attribute stays empty.
WriteAttribute("class", " class=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", new System.Action<System.IO.TextWriter>((__razor_attribute_value_writer) => {
                        if (Model.UseDarkMode)
                        {

WriteLiteral("dark");


                        }
}), false)
});

WriteLiteral(">\r\n");


    // The button id matches buttonId in the script, so onBegin can show Loading... and disable it.
    // When there is no button, onBegin skips that step.
    if (Model.ShowLoadButton)
    {
		string innerHtml = @"<div id=""load-discussion-container""><button id=""load-discussion"" onclick=""loadDiscussion();"">Load Discussion</a></div>";

    WriteLiteral(innerHtml);


    }

WriteLiteral("\r\n    <div");

// This id matches resultId. The script shows errors here and passes it on to initSatoriComment.
WriteLiteral(" id=\"discussion-configuration-result\"");

WriteLiteral(" class=\"alert\"");

WriteLiteral("></div>\r\n</div>\r\n");

        }
    }
}
