namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using QuaviLio.Meltetec.Common;
    using System;
    using System.CodeDom.Compiler;
    using System.IO;

    [GeneratedCode("RazorTemplatePreprocessor", "16.10.0.230")]
    public class _ArticleFooter : RazorBase
    {
        public override void Execute()
        {
            var model = this.GetModel<ArticlePageViewModel>();

WriteLiteral("\r\n<div");
WriteLiteral(" class=\"article-footer\"");
WriteLiteral(">\r\n\r\n    <div");
WriteLiteral(" class=\"article-footer-box contributors\"");
WriteLiteral(">\r\n        <span");
WriteLiteral(" class=\"contributors-label\"");
WriteLiteral(">Episode contributors</span>\r\n        <span");
WriteLiteral(" class=\"contributors-value\"");
WriteLiteral(">\r\n");

            for (int i = 0; i < model.Current.Contributors.Count; i++)
            {
                string contributor = model.Current.Contributors[i];
                string separator = ", ";
                if(i >= model.Current.Contributors.Count - 1)
                {
                    separator = "";   
                }
                string contributorUrl = "/contributors/" + contributor;
                string url = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ModalWebContent, PageParameters.MODAL_WEB_CONTENT_URL_ENCODED_URL, HtmlRenderHelpers.UrlEncode(contributorUrl));
                RenderFormattedHtmlLink(contributor, url);
WriteLiteral(separator);
            }

WriteLiteral("\r\n        </span>\r\n        <span");
WriteLiteral(" class=\"copyright\"");
WriteLiteral(" style=\"display:block;margin-top:5px;color:#555555;\"");
WriteLiteral(">Special thanks to EDRDG for dictionary data (<a");
WriteAttribute("href", " href=\"", "\"", new[] { Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ModalWebContent, PageParameters.MODAL_WEB_CONTENT_URL_ENCODED_URL, HtmlRenderHelpers.UrlEncode("/legal")), false) });
WriteLiteral(">details</a>).</span>\r\n    </div>\r\n</div>");
        }
    }
}
