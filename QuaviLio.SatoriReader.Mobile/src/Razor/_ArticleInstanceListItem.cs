/*
 * Renders one list entry for an article instance. It shows a thumbnail and a title that link to
 * the article page, a series title that links to the series page, the last-viewed date and time,
 * the description, the read status and, if present, the edition. Both URLs are built before any
 * markup is written. The thumbnail is rendered by the _LazyArticleSetImage partial.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    using QuaviLio.Meltetec.Common;

    public class _ArticleInstanceListItem : RazorBase
    {
        public override void Execute()
        {
            ArticleInstanceListItemViewModel model = GetModel<ArticleInstanceListItemViewModel>();

			// The URL parameters are passed as a flat key/value array. This detailsUrl is used for
			// both the thumbnail link and the title link.
			string detailsUrl = HtmlRenderHelpers.GenerateNavigationUrl(
				PageIdentifier.Article,
				new string[] { PageParameters.ARTICLE_INSTANCE_CODE, model.Instance.Code });

			string seriesDetailUrl = HtmlRenderHelpers.GenerateNavigationUrl(
				PageIdentifier.SeriesDetail,
				new string[] { PageParameters.ARTICLE_SERIES_CODE, model.Instance.ArticleSet.Series.Code });

WriteLiteral("\r\n<div");

WriteLiteral(" class=\"article-instance-list-item\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"article-instance-list-item-left\"");

WriteLiteral(">\r\n        <a");

WriteAttribute("href", " href=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", detailsUrl, false)
});

WriteLiteral(">");

            // The CSS class given last in the view model is the one the partial applies to its
            // image.
            RenderPartial(
				new _LazyArticleSetImage(),
				new LazyArticleSetImageViewModel(
					model.Instance.ArticleSet.Code,
					model.Instance.ArticleSet.ImageName,
					model.Instance.ArticleSet.ImageIsAvailableLocally,
					"article-instance-list-item-photo"));

WriteLiteral("</a>\r\n    </div>\r\n    <div");

WriteLiteral(" class=\"article-instance-list-item-right\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"article-instance-list-item-last-viewed\"");

WriteLiteral(">");


                        // Uses the current culture's long date pattern ("D") and short time
                        // pattern ("t"), joined by " | ".
                        Write(model.WhenLocal.ToString("D"));

WriteLiteral(" | ");


                        Write(model.WhenLocal.ToString("t"));

WriteLiteral("</div>\r\n        <div");

WriteLiteral(" class=\"article-instance-list-item-series-title\"");

WriteLiteral("><a");

WriteAttribute("href", " href=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", seriesDetailUrl, false)
});

WriteLiteral(">");


                                                                                        // The series title goes through Write. The title and
                                                                                        // description below are emitted with WriteLiteral,
                                                                                        // exactly as FormatHtml returns them.
                                                                                        Write(model.Instance.ArticleSet.Series.Title);

WriteLiteral("</a></div>\r\n        <div");

WriteLiteral(" class=\"article-instance-list-item-title\"");

WriteLiteral("><a");

WriteAttribute("href", " href=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", detailsUrl, false)
});

WriteLiteral(">");


                                                                                WriteLiteral(HtmlRenderHelpers.FormatHtml(model.Title));

WriteLiteral("</a></div>\r\n        <div");

WriteLiteral(" class=\"article-instance-list-item-description\"");

WriteLiteral(">");


                                                                               WriteLiteral(HtmlRenderHelpers.FormatHtml(model.Description));

WriteLiteral("</div>\r\n        <div");

// Joins the fixed status class and ArticleReadStateClass with a space. The third tuple item marks
// the first as a literal and the second as a value.
WriteAttribute("class", " class=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", "article-instance-list-item-status", true)
, 
new global::System.Tuple<string, object, bool>(" ", model.ArticleReadStateClass, false)
});

WriteLiteral(">Status: ");


                                                                            Write(model.ReadState.ToString());

WriteLiteral("</div>\r\n");


            // The edition line is left out completely when Difficulty is null.
            if (model.Difficulty != null)
            {

WriteLiteral("            <div");

WriteLiteral(" class=\"article-instance-list-item-difficulty\"");

WriteLiteral(">Edition: ");


                                                                              Write(model.Difficulty);

WriteLiteral("</div>\r\n");


            }

WriteLiteral("    </div>\r\n    <div");

// Clears the floats after the left and right columns.
WriteLiteral(" style=\"clear:both;\"");

WriteLiteral("></div>\r\n</div>");


        }
    }
}
