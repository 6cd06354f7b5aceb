namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    using QuaviLio.Meltetec.Common;

    /// <summary>
    /// The article sets published lately, oldest first, each opening its first edition and
    /// marked while the user has not started it. Nothing when there are none.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.10.0.234")]
    public class _RecentlyAdded : RazorBase
    {
#line hidden
        public override void Execute()
        {
            RecentlyAddedViewModel model = GetModel<RecentlyAddedViewModel>();
            if (model.RecentlyAddedArticleSets.Count == 0)
                return;

            WriteLiteral("\r\n            <div class=\"recently-added\">\r\n                <div class=\"recently-added-header\">Recently Added</div>\r\n");

            foreach (ArticleSet set in model.RecentlyAddedArticleSets)
            {
                ArticleInstance instance = model.GetDefaultInstanceOrNull(set);
                if (instance == null)
                    continue;

                WriteLiteral("                <div class=\"recently-added-item\"><a");
                WriteAttribute("href", " href=\"", "\"", Tuple.Create("", (object)HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, PageParameters.ARTICLE_INSTANCE_CODE, instance.Code), false));
                WriteLiteral(">");
                RenderPartial(new _LazyArticleSetImage(), new LazyArticleSetImageViewModel(set.Code, set.ImageName, set.ImageIsAvailableLocally, "photo"));
                WriteLiteral("<span class=\"recently-added-title\">");
                RenderFormattedHtml(set.Title);
                WriteLiteral("</span><span class=\"recently-added-series\">");
                Write(set.Series?.Title);
                WriteLiteral("</span>");
                if (model.CurrentUserSession != null && model.ShouldShowUnreadIndicator(set))
                {
                    WriteLiteral("<span class=\"unread-indicator\"></span>");
                }
                WriteLiteral("</a></div>\r\n");
            }

            WriteLiteral("            </div>\r\n");
        }
    }
}
