namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using QuaviLio.Meltetec.Common;
    using System;
    using System.CodeDom.Compiler;
    using System.Linq;
    using System.IO;

    [GeneratedCode("RazorTemplatePreprocessor", "16.10.0.230")]
    public class _ArticleControlPanel : RazorBase
    {
        public override void Execute()
        {
            var model = this.GetModel<WebViewPageViewModel>();

WriteLiteral("\r\n<style>\r\n    ");
WriteLiteral("\r\n    .article-controls .radio    { background-image: url(\'images/satori-radio-unchecked.png\'); }\r\n    .article-controls .radio.on { background-image: url(\'images/satori-radio-checked.png\'); }\r\n</style>\r\n\r\n<div");
WriteLiteral(" id=\"article-controls-container\"");
WriteLiteral(">\r\n    <div");
WriteLiteral(" class=\"article-controls\"");
WriteLiteral(">\r\n        \r\n");

            if (model.CurrentArticleInstance != null && model.CurrentArticleInstance.ArticleSet != null && model.CurrentArticleInstance.ArticleSet.Instances.Count() > 1)
            {
WriteLiteral("            <div");
WriteLiteral(" class=\"controls-section\"");
WriteLiteral(">\r\n                <h3>Available Editions</h3>\r\n                <div");
WriteLiteral(" class=\"control-group\"");
WriteLiteral(" id=\"article-difficulty\"");
WriteLiteral(">\r\n");

                foreach (var i in model.CurrentArticleInstance.ArticleSet.Instances.OrderBy(i => i.Order))
                {
                    string editionUrl = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, PageParameters.ARTICLE_INSTANCE_CODE, i.Code);
                    bool isSelected = i.Code == model.CurrentArticleInstance.Code;
                    string selectedClass = (isSelected) ? "on" : "";
                    if(!isSelected)
                    {
WriteLiteral("                            ");
WriteLiteral("<a href=\"");
Write(editionUrl);
WriteLiteral("\">\r\n");
                    }

WriteLiteral("                        <span");
WriteAttribute("class", " class=\"", "\"", new[] { Tuple.Create<string, object, bool>("", "radio", true), Tuple.Create<string, object, bool>(" ", selectedClass, false) });
WriteLiteral("></span>\r\n");
WriteLiteral("                        <span");
WriteAttribute("class", " class=\"", "\"", new[] { Tuple.Create<string, object, bool>("", "label", true), Tuple.Create<string, object, bool>(" ", selectedClass, false) });
WriteLiteral(">");
Write(i.Difficulty);
WriteLiteral("</span>");
WriteLiteral("<br />\r\n");

                    if(!isSelected)
                    {
WriteLiteral("                            ");
WriteLiteral("</a>\r\n");
                    }
                }

WriteLiteral("                    \r\n                </div>\r\n            </div>\r\n");
            }

WriteLiteral("        \r\n        <div");
WriteLiteral(" class=\"controls-section\"");
WriteLiteral(">\r\n            <h3>Display Settings</h3>\r\n");

            if (model.Session == null)
            {
WriteLiteral("                <p>Create a <a");
WriteAttribute("href", " href=\"", "\"", new[] { Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignUp), false) });
WriteLiteral(">free account</a> or <a");
WriteAttribute("href", " href=\"", "\"", new[] { Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignIn), false) });
WriteLiteral(">sign in</a> to enable the \"According to My Knowledge\" settings.</p>\r\n");
            }

WriteLiteral("\r\n            <div");
WriteLiteral(" class=\"control-group\"");
WriteLiteral(">\r\n                <h4>Kanji</h4>\r\n                <span");
WriteLiteral(" id=\"article-controls-kanji-standard-radio\"");
WriteLiteral(" class=\"radio\"");
WriteLiteral("></span>\r\n                <span");
WriteLiteral(" id=\"article-controls-kanji-standard-label\"");
WriteLiteral(" class=\"label\"");
WriteLiteral(">Standard spelling</span><br />\r\n\r\n                <span");
WriteLiteral(" id=\"article-controls-kanji-knowledge-radio\"");
WriteAttribute("class", " class=\"", "\"", new[] { Tuple.Create<string, object, bool>("", "radio", true), Tuple.Create<string, object, bool>(" ", new Action<TextWriter>(__razor_attribute_value_writer => {
    if (model.Session == null)
    {
        WriteTo(__razor_attribute_value_writer, "disabled");
    }
}), false) });
WriteLiteral("></span>\r\n                <span");
WriteLiteral(" id=\"article-controls-kanji-knowledge-label\"");
WriteAttribute("class", " class=\"", "\"", new[] { Tuple.Create<string, object, bool>("", "label", true), Tuple.Create<string, object, bool>(" ", new Action<TextWriter>(__razor_attribute_value_writer => {
    if (model.Session == null)
    {
        WriteTo(__razor_attribute_value_writer, "disabled");
    }
}), false) });
WriteLiteral(">According to my knowledge</span><br />\r\n\r\n                <span");
WriteLiteral(" id=\"article-controls-kanji-none-radio\"");
WriteLiteral(" class=\"radio\"");
WriteLiteral("></span>\r\n                <span");
WriteLiteral(" id=\"article-controls-kanji-none-label\"");
WriteLiteral(" class=\"label\"");
WriteLiteral(">None</span><br />\r\n            </div>\r\n\r\n            <div");
WriteLiteral(" class=\"control-group\"");
WriteLiteral(">\r\n                <h4>Furigana</h4>\r\n                <span");
WriteLiteral(" id=\"article-controls-furigana-all-radio\"");
WriteLiteral(" class=\"radio\"");
WriteLiteral("></span>\r\n                <span");
WriteLiteral(" id=\"article-controls-furigana-all-label\"");
WriteLiteral(" class=\"label\"");
WriteLiteral(">All</span><br />\r\n\r\n                <span");
WriteLiteral(" id=\"article-controls-furigana-knowledge-radio\"");
WriteAttribute("class", " class=\"", "\"", new[] { Tuple.Create<string, object, bool>("", "radio", true), Tuple.Create<string, object, bool>(" ", new Action<TextWriter>(__razor_attribute_value_writer => {
    if (model.Session == null)
    {
        WriteTo(__razor_attribute_value_writer, "disabled");
    }
}), false) });
WriteLiteral("></span>\r\n                <span");
WriteLiteral(" id=\"article-controls-furigana-knowledge-label\"");
WriteAttribute("class", " class=\"", "\"", new[] { Tuple.Create<string, object, bool>("", "label", true), Tuple.Create<string, object, bool>(" ", new Action<TextWriter>(__razor_attribute_value_writer => {
    if (model.Session == null)
    {
        WriteTo(__razor_attribute_value_writer, "disabled");
    }
}), false) });
WriteLiteral(">According to my knowledge</span><br />\r\n\r\n                <span");
WriteLiteral(" id=\"article-controls-furigana-none-radio\"");
WriteLiteral(" class=\"radio\"");
WriteLiteral("></span>\r\n                <span");
WriteLiteral(" id=\"article-controls-furigana-none-label\"");
WriteLiteral(" class=\"label\"");
WriteLiteral(">None</span><br />\r\n            </div>\r\n            <div");
WriteLiteral(" class=\"control-group\"");
WriteLiteral(">\r\n                <h4>Spaces</h4>\r\n                <span");
WriteLiteral(" id=\"article-controls-spaces-yes-radio\"");
WriteLiteral(" class=\"radio\"");
WriteLiteral("></span>\r\n                <span");
WriteLiteral(" id=\"article-controls-spaces-yes-label\"");
WriteLiteral(" class=\"label\"");
WriteLiteral(">After words, particles</span><br />\r\n\r\n                <span");
WriteLiteral(" id=\"article-controls-spaces-none-radio\"");
WriteLiteral(" class=\"radio\"");
WriteLiteral("></span>\r\n                <span");
WriteLiteral(" id=\"article-controls-spaces-none-label\"");
WriteLiteral(" class=\"label\"");
WriteLiteral(">None</span><br />\r\n            </div>\r\n\r\n            <div");
WriteLiteral(" id=\"save-as-defaults-container\"");
WriteLiteral("><a");
WriteLiteral(" id=\"save-as-defaults-button\"");
WriteLiteral(" href=\"javascript:void(0);\"");
WriteLiteral(">Make these my defaults.</a><span");
WriteLiteral(" id=\"save-as-defaults-result\"");
WriteLiteral("></span></div>\r\n        </div>\r\n        \r\n");

            if(model.Session != null && model.ShouldShowArticleFeedbackControls)
            {
WriteLiteral("            <div");
WriteLiteral(" class=\"controls-section\"");
WriteLiteral(">\r\n                <h3>Status / Feedback</h3>\r\n\r\n                <div");
WriteLiteral(" class=\"control-group\"");
WriteLiteral(">\r\n                    <h4>Read Status</h4>\r\n                    <p>Satori Reader tracks your recently started episodes for your convenience in your Dashboard. Mark complete to remove from that list.</p>\r\n\r\n                    ");
WriteLiteral("\r\n                    <div");
WriteLiteral(" class=\"rating\"");
WriteLiteral(">\r\n                        <div");
WriteLiteral(" class=\"rating-1-3\"");
WriteLiteral(">Unread</div><div");
WriteLiteral(" class=\"rating-1-3\"");
WriteLiteral(">Started</div><div");
WriteLiteral(" class=\"rating-1-3\"");
WriteLiteral(">Completed</div>\r\n                    </div>\r\n                    <div>\r\n                        <div");
WriteLiteral(" id=\"sidebar-article-status-unread\"");
WriteLiteral(" class=\"rating-1-3 rating-button off\"");
WriteLiteral(" data-value=\"");
Write(0);
WriteLiteral("\"");
WriteLiteral("></div><div");
WriteLiteral(" id=\"sidebar-article-status-started\"");
WriteLiteral(" class=\"rating-1-3 rating-button off\"");
WriteLiteral(" data-value=\"");
Write(1);
WriteLiteral("\"");
WriteLiteral("></div><div");
WriteLiteral(" id=\"sidebar-article-status-completed\"");
WriteLiteral(" class=\"rating-1-3 rating-button off\"");
WriteLiteral(" data-value=\"");
Write(2);
WriteLiteral("\"");
WriteLiteral("></div>\r\n                    </div>\r\n                </div>\r\n\r\n                <div");
WriteLiteral(" class=\"control-group\"");
WriteLiteral(">\r\n                    <h4>Content</h4>\r\n                    <p>Help shape content on Satori Reader by telling us how you liked this episode.</p>\r\n                    \r\n                    ");
WriteLiteral("\r\n                    <div");
WriteLiteral(" class=\"rating\"");
WriteLiteral(">\r\n                        <div");
WriteLiteral(" class=\"rating-2-5\"");
WriteLiteral(">Boring</div><div");
WriteLiteral(" class=\"rating-1-5\"");
WriteLiteral(" style=\"text-align:center;\"");
WriteLiteral(">So-so</div><div");
WriteLiteral(" class=\"rating-2-5\"");
WriteLiteral(" style=\"text-align:right;\"");
WriteLiteral(">Loved it</div>\r\n                    </div>\r\n                    <div>\r\n                        <div");
WriteLiteral(" id=\"sidebar-article-content-1\"");
WriteLiteral(" class=\"rating-1-5 rating-button off\"");
WriteLiteral(" data-value=\"1\"");
WriteLiteral("></div><div");
WriteLiteral(" id=\"sidebar-article-content-2\"");
WriteLiteral(" class=\"rating-1-5 rating-button off\"");
WriteLiteral(" data-value=\"2\"");
WriteLiteral("></div><div");
WriteLiteral(" id=\"sidebar-article-content-3\"");
WriteLiteral(" class=\"rating-1-5 rating-button off\"");
WriteLiteral(" data-value=\"3\"");
WriteLiteral("></div><div");
WriteLiteral(" id=\"sidebar-article-content-4\"");
WriteLiteral(" class=\"rating-1-5 rating-button off\"");
WriteLiteral(" data-value=\"4\"");
WriteLiteral("></div><div");
WriteLiteral(" id=\"sidebar-article-content-5\"");
WriteLiteral(" class=\"rating-1-5 rating-button off\"");
WriteLiteral(" data-value=\"5\"");
WriteLiteral("></div>\r\n                    </div>\r\n                </div>\r\n\r\n                <div");
WriteLiteral(" class=\"control-group\"");
WriteLiteral(">\r\n                    <h4>Difficulty</h4>\r\n                    <p>Help us calibrate the difficulty of future content by telling us how challenging this episode was for you personally.</p>\r\n\r\n                    ");
WriteLiteral("\r\n                    <div");
WriteLiteral(" class=\"rating\"");
WriteLiteral(">\r\n                        <div");
WriteLiteral(" class=\"rating-2-5\"");
WriteLiteral(">Too easy</div><div");
WriteLiteral(" class=\"rating-1-5\"");
WriteLiteral(" style=\"text-align:center;\"");
WriteLiteral(">Perfect</div><div");
WriteLiteral(" class=\"rating-2-5\"");
WriteLiteral(" style=\"text-align:right;\"");
WriteLiteral(">Too hard</div>\r\n                    </div>\r\n                    <div>\r\n                        <div");
WriteLiteral(" id=\"sidebar-article-difficulty-1\"");
WriteLiteral(" class=\"rating-1-5 rating-button off\"");
WriteLiteral(" data-value=\"1\"");
WriteLiteral("></div><div");
WriteLiteral(" id=\"sidebar-article-difficulty-2\"");
WriteLiteral(" class=\"rating-1-5 rating-button off\"");
WriteLiteral(" data-value=\"2\"");
WriteLiteral("></div><div");
WriteLiteral(" id=\"sidebar-article-difficulty-3\"");
WriteLiteral(" class=\"rating-1-5 rating-button off\"");
WriteLiteral(" data-value=\"3\"");
WriteLiteral("></div><div");
WriteLiteral(" id=\"sidebar-article-difficulty-4\"");
WriteLiteral(" class=\"rating-1-5 rating-button off\"");
WriteLiteral(" data-value=\"4\"");
WriteLiteral("></div><div");
WriteLiteral(" id=\"sidebar-article-difficulty-5\"");
WriteLiteral(" class=\"rating-1-5 rating-button off\"");
WriteLiteral(" data-value=\"5\"");
WriteLiteral("></div>\r\n                    </div>\r\n                </div>\r\n            </div>\r\n");
            }
            else if(model.Session == null)
            {
WriteLiteral("            <div");
WriteLiteral(" class=\"controls-section\"");
WriteLiteral(">\r\n                <h3>Status / Feedback</h3>\r\n                <p>Create a <a");
WriteAttribute("href", " href=\"", "\"", new[] { Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignUp), false) });
WriteLiteral(">free account</a> or <a");
WriteAttribute("href", " href=\"", "\"", new[] { Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignIn), false) });
WriteLiteral(">sign in</a> to track your status and provide feedback on article difficulty and interest.</p>\r\n            </div>\r\n");
            }

WriteLiteral("        \r\n    </div>\r\n</div>\r\n");
        }
    }
}
