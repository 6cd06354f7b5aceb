namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    using QuaviLio.Meltetec.Common;

    /// <summary>
    /// One tile per series the user can reach, sized by the series' own tile settings.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.10.0.234")]
    public class _SeriesTilesDefaultLayout : RazorBase
    {
#line hidden
        public override void Execute()
        {
            SeriesPageViewModel model = GetModel<SeriesPageViewModel>();
            ArticleSeriesTileLayoutHelper layout = model.SeriesTileLayoutHelper;

            WriteLiteral("\r\n            <!-- Start tiles here -->\r\n            <div class=\"series-tiles\">\r\n");

            foreach (ArticleSeries s in layout.UserAccessibleSeries)
            {
                WriteLiteral("                <div");
                WriteAttribute("class", " class=\"", "\"", Tuple.Create("", (object)layout.GetTileWidthCssClasses(s), false));
                WriteLiteral(">\r\n                    <div");
                WriteAttribute("class", " class=\"", "\"", Tuple.Create("", (object)layout.GetTileAspectRatioCssClasses(s), false));
                WriteLiteral(">\r\n                        <a");
                WriteAttribute("href", " href=\"", "\"", Tuple.Create("", (object)HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SeriesDetail, PageParameters.ARTICLE_SERIES_CODE, s.Code), false));
                WriteLiteral("><span");
                WriteAttribute("class", " class=\"", "\"", Tuple.Create("", (object)"tile", true), Tuple.Create(" ", (object)"series-", true), Tuple.Create("", (object)s.Code, false));
                WriteAttribute("title", " title=\"", "\"", Tuple.Create("", (object)HtmlRenderHelpers.StripFormattingMarkup(s.Description ?? ""), false));
                WriteLiteral("></span></a>\r\n");
                RenderPartial(new _SeriesTileReadStatus(), model.GetReadStatusOrBlank(s));
                WriteLiteral("                    </div>\r\n                </div>\r\n");
            }

            WriteLiteral("            </div>\r\n");
        }
    }
}
