namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.7.0.456")]
    public class _WelcomeBanner : RazorBase
    {
        public override void Execute()
        {
            WebViewPageViewModel pageViewModel = this.GetModel<WebViewPageViewModel>();
WriteLiteral("\r\n<script>\r\n\r\n    var bannerAjax = null;\r\n    var bannerDismissalInProgress = false;" +
"\r\n    function dismissWelcomeBanner() {\r\n        if (bannerDismissalInProgress)\r\n " +
"           return;\r\n\r\n        var onBegin = function (state) {\r\n\r\n        }\r\n\r\n  " +
"      var onDone = function (state, status, responseText) {\r\n            var parse" +
"d = (responseText == null) ? null : JSON.parse(responseText);\r\n            if (s" +
"tatus == 200 && parsed != null && parsed.success == true) {\r\n                var" +
" tourContainer = $(\"#tour-container\");\r\n                tourContainer.slideUp(300" +
");\r\n            }\r\n            else {\r\n                \r\n            }\r\n        }" +
"\r\n\r\n        bannerAjax = new AjaxHelper();\r\n        bannerAjax.send(\"put\", \"/api" +
"/preferences/show-welcome-tour/false\", null, null, onBegin, null, null, onDone, w" +
"indow, 0);\r\n    }\r\n\r\n</script>\r\n\r\n<style>\r\n    #tour-container a {\r\n        tex" +
"t-decoration:none;\r\n        font-weight:500;\r\n    }\r\n\r\n    #tour-container a:activ" +
"e {\r\n\r\n    }\r\n\r\n    #tour-container .tour-content-button.tour-content-next-button " +
"{\r\n        padding: 10px 20px;\r\n        font-size:16px;\r\n    }\r\n</style>\r\n\r\n");

WriteLiteral("\r\n<div");

WriteLiteral(" class=\"tour\"");

WriteLiteral(" id=\"tour-container\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"content-safe\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"tour-content\"");

WriteLiteral(" id=\"tour-content\"");

WriteLiteral(">\r\n            <div");

WriteLiteral(" class=\"tour-content-logo\"");

WriteLiteral("></div>\r\n            <div");

WriteLiteral(" class=\"tour-content-message\"");

WriteLiteral(">\r\n                <h6>Welcome to Satori Reader!</h6>\r\n                <p>\r\n    " +
"                We\'re thrilled to have you on board. To get started, we recom" +
"mend swinging by the <a");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] {
            System.Tuple.Create<string, object, bool>("", (object)HtmlRenderHelpers.GenerateNavigationUrl(QuaviLio.SatoriReader.Mobile.PageIdentifier.Preferences), false)
});

WriteLiteral(">Preferences</a> page to register your kanji knowledge and other settings.\r\n     " +
"           </p>\r\n                <p>\r\n                    Next, have a look aroun" +
"d the <a");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] {
            System.Tuple.Create<string, object, bool>("", (object)HtmlRenderHelpers.GenerateNavigationUrl(QuaviLio.SatoriReader.Mobile.PageIdentifier.Series), false)
});

WriteLiteral(">Articles</a> page to find stories that look interesting.\r\n                </p>\r\n   " +
"             <p>\r\n                    For a quick video tour of the main features o" +
"f Satori Reader, see <a");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] {
            System.Tuple.Create<string, object, bool>("", (object)HtmlRenderHelpers.GenerateNavigationUrl(QuaviLio.SatoriReader.Mobile.PageIdentifier.ModalWebContent, new string[] {
                    QuaviLio.SatoriReader.Mobile.PageParameters.MODAL_WEB_CONTENT_URL_ENCODED_URL,
                    HtmlRenderHelpers.UrlEncode("/videos/mobile")}), false)
});

WriteLiteral(">here</a>\r\n                </p>\r\n                <p>\r\n                    If you ha" +
"ve any questions, write us anytime at support@reader.example. Thanks again," +
" and enjoy!\r\n                </p>\r\n            </div>\r\n            <div");

WriteLiteral(" style=\"clear:both;\"");

WriteLiteral("></div>\r\n\r\n            <button");

WriteLiteral(" class=\"noselect tour-content-button tour-content-next-button\"");

WriteLiteral(" data-next=\"5\"");

WriteLiteral(" onclick=\"dismissWelcomeBanner();\"");

WriteLiteral(">Got it</button>\r\n            <div");

WriteLiteral(" style=\"clear:both;\"");

WriteLiteral("></div>\r\n\r\n        </div>\r\n    </div>\r\n</div>");

        }
    }
}
