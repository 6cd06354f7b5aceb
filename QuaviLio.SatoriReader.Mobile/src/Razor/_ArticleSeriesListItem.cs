/*
 * Renders a series list entry. It writes an image link to the series detail page that holds two
 * spans with background images, one for the 2:1 image and one for the 4:1 image. A status line
 * follows with the unread, started and completed counts from the model.
 */
namespace QuaviLio.SatoriReader.Mobile.Razor
{
    public class _ArticleSeriesListItem : RazorBase
    {
        public override void Execute()
        {
            SeriesListItemViewModel model = GetModel<SeriesListItemViewModel>();

WriteLiteral("\r\n<div");

WriteLiteral(" class=\"article-series-list-item\"");

WriteLiteral(">\r\n    <div");

WriteLiteral(" class=\"article-series-list-item-image\"");

WriteLiteral(">\r\n        <a");

// The series detail URL is built inline here because it is used only once.
WriteAttribute("href", " href=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(
							PageIdentifier.SeriesDetail,
							new string[] { PageParameters.ARTICLE_SERIES_CODE, model.Series.Code }), false)
});

WriteLiteral(">\r\n            <span");

WriteLiteral(" class=\"article-series-list-item-image-2-1\"");

// The style attribute is made of three parts: a literal prefix, the image path as a value, and a
// literal suffix. The image name goes through GetFullExternalImagePath before it is placed inside
// url('...').
WriteAttribute("style", " style=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", "background-image:url(\'", true)
, 
new global::System.Tuple<string, object, bool>("", HtmlRenderHelpers.GetFullExternalImagePath(model.Series.ImageName2x1), false)
, 
new global::System.Tuple<string, object, bool>("", "\');", true)
});

WriteLiteral("></span>\r\n            <span");

WriteLiteral(" class=\"article-series-list-item-image-4-1\"");

// Same as above, but for the 4:1 image name.
WriteAttribute("style", " style=\"", "\"", new global::System.Tuple<string, object, bool>[]{
new global::System.Tuple<string, object, bool>("", "background-image:url(\'", true)
, 
new global::System.Tuple<string, object, bool>("", HtmlRenderHelpers.GetFullExternalImagePath(model.Series.ImageName4x1), false)
, 
new global::System.Tuple<string, object, bool>("", "\');", true)
});

WriteLiteral("></span>\r\n        </a>\r\n    </div>\r\n    <div");

WriteLiteral(" class=\"article-series-list-item-status\"");

WriteLiteral(">\r\n        <text>\r\n            Unread: ");


               // The three counts are written one after another, separated by " |".
               Write(model.Status.UnreadSets);

WriteLiteral(" |\r\n            Started: ");


                 Write(model.Status.StartedSets);

WriteLiteral(" |\r\n            Completed: ");


                   Write(model.Status.CompletedSets);

WriteLiteral("\r\n        </text>\r\n    </div>\r\n</div>");

        }
    }
}
