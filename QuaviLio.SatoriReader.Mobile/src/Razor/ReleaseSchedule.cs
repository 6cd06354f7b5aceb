using System;
using System.Linq;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Razor
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.10.0.234")]
    public class ReleaseSchedule : RazorBase
    {
        public override void Execute()
        {

WriteLiteral("\r\n");

 

    SeriesPageViewModel model = GetModel<SeriesPageViewModel>();

    var userSession = model.Session;

WriteLiteral("\r\n<style>\r\n");

            var seriesTile500px = "500px";
            var seriesTile800px = "800px";
            var seriesTile1200px = "1200px";
            foreach (ArticleSeries s in model.SeriesTileLayoutHelper.UserAccessibleSeries)
            {


WriteLiteral("            ");

WriteLiteral("\r\n            .series-");

            Write(s.Code);

WriteLiteral(" { background-image: url(\'");

            Write(HtmlRenderHelpers.GetFullExternalImagePath(s.ImageName2x1));

WriteLiteral("\'); }\r\n            ");

WriteLiteral("@media (min-width:");

            Write(seriesTile500px);

WriteLiteral(") { .series-");

            Write(s.Code);

WriteLiteral(" { background-image: url(\'");

            Write(HtmlRenderHelpers.GetFullExternalImagePath(s.ImageName2x1));

WriteLiteral("\'); } }\r\n            ");

WriteLiteral("@media (min-width:");

            Write(seriesTile800px);

WriteLiteral(") { .series-");

            Write(s.Code);

WriteLiteral(" { background-image: url(\'");

            Write(HtmlRenderHelpers.GetFullExternalImagePath(s.ImageName4x1));

WriteLiteral("\'); } }\r\n            ");

WriteLiteral("@media (min-width:");

            Write(seriesTile1200px);

WriteLiteral(") { .series-");

            Write(s.Code);

WriteLiteral(" { background-image: url(\'");

            Write(HtmlRenderHelpers.GetFullExternalImagePath(s.ImageName4x1));

WriteLiteral("\'); } }\r\n\r\n            ");

WriteLiteral("\r\n");

            }

WriteLiteral("\r\n\r\n</style>\r\n\r\n");

 
RenderPartial<_PromotionPrimaryCallToAction, Promotion>(new _PromotionPrimaryCallToAction(), model.Promotion);

WriteLiteral("\r\n\r\n");

WriteLiteral("<");

WriteLiteral("div");

WriteLiteral(" class=\"main\"");

WriteLiteral(">\r\n    ");

WriteLiteral("<");

WriteLiteral("div");

WriteLiteral(" class=\"content-safe\"");

WriteLiteral(">\r\n        ");

WriteLiteral("<");

WriteLiteral("div");

WriteLiteral(" class=\"content-no-control-panel\"");

WriteLiteral(">\r\n\r\n");

 
RenderPartial<_RecentlyAdded, RecentlyAddedViewModel>(new _RecentlyAdded(), model.GetRecentlyAddedViewModel());

WriteLiteral("\r\n\r\n            ");

WriteLiteral("<");

WriteLiteral("div");

WriteLiteral(" class=\"series-release-schedule-return-link\"");

WriteLiteral("><");

WriteLiteral("a");

WriteAttribute("href", " href=\"", "\"", new Tuple<string, object, bool>[]
{
new Tuple<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series), false)
});

WriteLiteral(">&laquo; Return to all series</");

WriteLiteral("a");

WriteLiteral("></");

WriteLiteral("div");

WriteLiteral(">\r\n            ");

WriteLiteral("<");

WriteLiteral("div");

WriteLiteral(" class=\"series-release-schedule-header\"");

WriteLiteral(">Release Schedule for Ongoing Series</");

WriteLiteral("div");

WriteLiteral(">\r\n            ");

WriteLiteral("\r\n\r\n            <!-- Start tiles here -->\r\n            ");

WriteLiteral("<");

WriteLiteral("div");

WriteLiteral(" class=\"series-tiles\"");

WriteLiteral(">\r\n");

 
foreach (ArticleSeries s in model.SeriesTileLayoutHelper.UserAccessibleSeries.Where(s => s.IsOngoing).OrderBy(s => s.IsOngoing).ThenBy(s => s.Order))
{

WriteLiteral("                ");

WriteLiteral("<");

WriteLiteral("div");

WriteLiteral(" class=\"tile-w tile-u-1-1 tile-u-sm-1-1 tile-u-md-1-1 tile-u-lg-1-1\"");

WriteLiteral(">\r\n                    ");

WriteLiteral("<");

WriteLiteral("div");

WriteLiteral(" class=\"tile-ar ar-2-1 ar-sm-2-1 ar-md-4-1 ar-lg-4-1\"");

WriteLiteral(">\r\n                        ");

WriteLiteral("<");

WriteLiteral("a");

WriteAttribute("href", " href=\"", "\"", new Tuple<string, object, bool>[]
{
new Tuple<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SeriesDetail,  new string[] { PageParameters.ARTICLE_SERIES_CODE, s.Code }), false)
});

WriteLiteral(">");

WriteLiteral("<");

WriteLiteral("span");

WriteAttribute("class", " class=\"", "\"", new Tuple<string, object, bool>[]
{
new Tuple<string, object, bool>("", "tile", true),
new Tuple<string, object, bool>(" ", "series-", true),
new Tuple<string, object, bool>("", s.Code, false)});

WriteAttribute("title", " title=\"", "\"", new Tuple<string, object, bool>[]
{
new Tuple<string, object, bool>("", HtmlRenderHelpers.StripFormattingMarkup(s.Description), false)});

WriteLiteral("></");

WriteLiteral("span");

WriteLiteral("></");

WriteLiteral("a");

WriteLiteral(">\r\n");

 
RenderPartial<_SeriesTileReadStatus, AggregatedArticleReadStatus>(new _SeriesTileReadStatus(), model.GetReadStatusOrBlank(s));

WriteLiteral("\r\n                    ");

WriteLiteral("</");

WriteLiteral("div");

WriteLiteral(">\r\n                ");

WriteLiteral("</");

WriteLiteral("div");

WriteLiteral(">\r\n");

WriteLiteral("                ");

WriteLiteral("<");

WriteLiteral("div");

WriteLiteral(" class=\"series-release-schedule-frequency\"");

WriteLiteral(">");

            Write(s.ReleaseSchedule);

WriteLiteral("</");

WriteLiteral("div");

WriteLiteral(">\r\n");

 
}

WriteLiteral("            ");

WriteLiteral("</");

WriteLiteral("div");

WriteLiteral(">\r\n\r\n");

 
if (userSession != null)
{

WriteLiteral("                ");

WriteLiteral("<!-- Key -->\r\n");

WriteLiteral("                ");

WriteLiteral("<");

WriteLiteral("p");

WriteLiteral(" style=\"color:#777777;font-size:14px;\"");

WriteLiteral(">\r\n                    Note: The numbers on each tile indicate the number of publis" +
"hed episodes in that series. White dots indicate that there is at least one unre" +
"ad episode.\r\n                ");

WriteLiteral("</");

WriteLiteral("p");

WriteLiteral(">\r\n");

 
}

WriteLiteral("        ");

WriteLiteral("</");

WriteLiteral("div");

WriteLiteral(">\r\n    ");

WriteLiteral("</");

WriteLiteral("div");

WriteLiteral(">\r\n");

WriteLiteral("</");

WriteLiteral("div");

WriteLiteral(">");

        }
    }
}
