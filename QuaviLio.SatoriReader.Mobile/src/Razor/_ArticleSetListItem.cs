/*
 * Renders a list entry for an article set. It shows a thumbnail and a title that link to the set's
 * default instance, a series title that links to the series page, an optional date and time line,
 * a Pro badge when the current session cannot access the set, and the description. The URLs are
 * built once at the top and reused, and the thumbnail is delegated to the _LazyArticleSetImage
 * partial.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using QuaviLio.Meltetec.Common;

    public class _ArticleSetListItem : RazorBase
    {
        public override void Execute()
        {
            ArticleSetListItemViewModel model = GetModel<ArticleSetListItemViewModel>();

			// This URL points to the model's DefaultInstance rather than to the set itself. It is
			// used for both the thumbnail link and the title link.
			string defaultInstanceUrl = HtmlRenderHelpers.GenerateNavigationUrl(
				PageIdentifier.Article,
				new string[] { PageParameters.ARTICLE_INSTANCE_CODE, model.DefaultInstance.Code });

			string seriesUrl = HtmlRenderHelpers.GenerateNavigationUrl(
				PageIdentifier.SeriesDetail,
				new string[] { PageParameters.ARTICLE_SERIES_CODE, model.Set.Series.Code });

WriteLiteral("\r\n<div");

WriteLiteral(" class=\"article-set-list-item\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"left\"");

WriteLiteral(">\r\n        <a");

WriteAttribute("href", " href=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", defaultInstanceUrl, false)
});

WriteLiteral(">");


                        RenderPartial(
							new _LazyArticleSetImage(),
							new LazyArticleSetImageViewModel(
								model.Set.Code,
								model.Set.ImageName,
								model.Set.ImageIsAvailableLocally,
								"photo"));

WriteLiteral("</a>\r\n    </div>\r\n    <div");

WriteLiteral(" class=\"right\"");

WriteLiteral(">\r\n");


            // The datetime div is written only when at least one of the two flags is set. With
            // both set, the output is the long date, some padding spaces, then "| " and the short
            // time.
            if (model.ShowDate || model.ShowTime)
            {

WriteLiteral("            <div");

WriteLiteral(" class=\"datetime\"");

WriteLiteral(">\r\n");


                if (model.ShowDate)
                {

               Write(model.DateTimeLocal.ToString("D"));


                }


WriteLiteral("                ");


                 if (model.ShowTime)
                {

WriteLiteral("|");

WriteLiteral(" ");


                   Write(model.DateTimeLocal.ToString("t"));


                }

WriteLiteral("            </div>\r\n");


            }

WriteLiteral("        ");

           // The badge shows when IsAccessibleForUser returns false for the model's
           // CurrentUserSession; its tooltip tells the user the article is for subscribers.
           if (!model.Set.IsAccessibleForUser(model.CurrentUserSession))
            {

WriteLiteral("            <div");

WriteLiteral(" class=\"badges\"");

WriteLiteral(">\r\n                <div");

WriteLiteral(" class=\"badge pro\"");

WriteLiteral(" title=\"This article is available to subscribers.\"");

WriteLiteral(">Pro</div>\r\n            </div>\r\n");


            }

WriteLiteral("        <div");

WriteLiteral(" class=\"series-title\"");

WriteLiteral("><a");

WriteAttribute("href", " href=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", seriesUrl, false)
});

WriteLiteral(">");


                                                                                 Write(model.Set.Series.Title);

WriteLiteral("</a></div>\r\n        <div");

WriteLiteral(" class=\"title\"");

WriteLiteral("><a");

WriteAttribute("href", " href=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", defaultInstanceUrl, false)
});

WriteLiteral(">");


                                                                             // The title and description are emitted with
                                                                             // WriteLiteral, exactly as FormatHtml returns them.
                                                                             // The series title above goes through Write.
                                                                             WriteLiteral(HtmlRenderHelpers.FormatHtml(model.Set.Title));

WriteLiteral("</a></div>\r\n        <div");

WriteLiteral(" class=\"description\"");

WriteLiteral(">");


                                                                                   WriteLiteral(HtmlRenderHelpers.FormatHtml(model.Set.Description));

WriteLiteral("</div>\r\n    </div>\r\n    <div");

WriteLiteral(" style=\"clear:both;\"");

WriteLiteral("></div>\r\n</div>");


        }
    }
}
