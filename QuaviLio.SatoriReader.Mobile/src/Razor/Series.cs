namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    
    #line 1 ".\Series.cshtml"
    using QuaviLio.Meltetec.Common;
    
    #line default
    #line hidden
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "16.10.0.234")]
    public class Series : RazorBase
    {
#line hidden
        public override void Execute()
        {
            
            #line 3 ".\Series.cshtml"
      
    SeriesPageViewModel model = this.GetModel<SeriesPageViewModel>();
    UserSession session = model.Session;

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n<style>\r\n");

            
            #line 10 ".\Series.cshtml"
     

    var min0 = "500px";
    var min1 = "800px";
    var min2 = "1200px";

    foreach (ArticleSeries series in model.SeriesTileLayoutHelper.UserAccessibleSeries)
    {
        var seriesTileLayoutHelper = model.SeriesTileLayoutHelper;

            
            #line default
            #line hidden
WriteLiteral("            ");

            
            #line 25 ".\Series.cshtml"

            
            #line default
            #line hidden
WriteLiteral("\r\n            .series-");

            
            #line 26 ".\Series.cshtml"
                 Write(series.Code);

            
            #line default
            #line hidden
WriteLiteral(" { background-image: url(\'");

            
            #line 26 ".\Series.cshtml"
                                         Write(HtmlRenderHelpers.GetFullExternalImagePath(seriesTileLayoutHelper.GetImageFilename(series, DisplayBreakpoint.Default)));

            
            #line default
            #line hidden
WriteLiteral("\'); }\r\n            ");

            
            #line 27 ".\Series.cshtml"

            
            #line default
            #line hidden
WriteLiteral("@media (min-width:");

            
            #line 27 ".\Series.cshtml"
                                      Write(min0);

            
            #line default
            #line hidden
WriteLiteral(") { .series-");

            
            #line 27 ".\Series.cshtml"
                                                                   Write(series.Code);

            
            #line default
            #line hidden
WriteLiteral(" { background-image: url(\'");

            
            #line 27 ".\Series.cshtml"
                                                                                                Write(HtmlRenderHelpers.GetFullExternalImagePath(seriesTileLayoutHelper.GetImageFilename(series, DisplayBreakpoint.Small)));

            
            #line default
            #line hidden
WriteLiteral("\'); } }\r\n            ");

            
            #line 28 ".\Series.cshtml"

            
            #line default
            #line hidden
WriteLiteral("@media (min-width:");

            
            #line 28 ".\Series.cshtml"
                                      Write(min1);

            
            #line default
            #line hidden
WriteLiteral(") { .series-");

            
            #line 28 ".\Series.cshtml"
                                                                   Write(series.Code);

            
            #line default
            #line hidden
WriteLiteral(" { background-image: url(\'");

            
            #line 28 ".\Series.cshtml"
                                                                                                Write(HtmlRenderHelpers.GetFullExternalImagePath(seriesTileLayoutHelper.GetImageFilename(series, DisplayBreakpoint.Medium)));

            
            #line default
            #line hidden
WriteLiteral("\'); } }\r\n            ");

            
            #line 29 ".\Series.cshtml"

            
            #line default
            #line hidden
WriteLiteral("@media (min-width:");

            
            #line 29 ".\Series.cshtml"
                                      Write(min2);

            
            #line default
            #line hidden
WriteLiteral(") { .series-");

            
            #line 29 ".\Series.cshtml"
                                                                   Write(series.Code);

            
            #line default
            #line hidden
WriteLiteral(" { background-image: url(\'");

            
            #line 29 ".\Series.cshtml"
                                                                                                Write(HtmlRenderHelpers.GetFullExternalImagePath(seriesTileLayoutHelper.GetImageFilename(series, DisplayBreakpoint.Large)));

            
            #line default
            #line hidden
WriteLiteral("\'); } }\r\n            ");

            
            #line 30 ".\Series.cshtml"

            
            #line default
            #line hidden
WriteLiteral("\r\n");

            
            #line 31 ".\Series.cshtml"
    }


            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n</style>\r\n\r\n");

            
            #line 40 ".\Series.cshtml"
RenderPartial(new _PromotionPrimaryCallToAction(), model.Promotion);

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n<div");

WriteLiteral(" class=\"main\"");

WriteLiteral(">\r\n\r\n");

            
            #line 44 ".\Series.cshtml"
     if (model.ShouldShowNewSubscriptionBanner)
    {

            
            #line default
            #line hidden

            
            #line 45 ".\Series.cshtml"
RenderPartial(new _NewSubscriptionWelcomeBanner());

            
            #line default
            #line hidden

            
            #line 46 ".\Series.cshtml"
    }

            
            #line default
            #line hidden
WriteLiteral("\r\n    <div");

WriteLiteral(" class=\"content-safe\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"content-no-control-panel\"");

WriteLiteral(">\r\n\r\n");

            
            #line 49 ".\Series.cshtml"
RenderPartial(new _RecentlyAdded(), model.GetRecentlyAddedViewModel());

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n");

            
            #line 51 ".\Series.cshtml"
             if (model.GroupedBy == SeriesGrouping.Difficulty)
            {
                var seriesDefaultViewUrl = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series); 

            
            #line default
            #line hidden
WriteLiteral("                <div");

WriteLiteral(" class=\"series-group-by-return-link\"");

WriteLiteral("><a");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>("", new System.Action<System.IO.TextWriter>(
__razor_attribute_value_writer => {

WriteLiteral(seriesDefaultViewUrl);

}
), false));

WriteLiteral(">&laquo; Return to default series layout</a></div>\r\n");

            
            #line 54 ".\Series.cshtml"

            
            #line default
            #line hidden

            
            #line 54 ".\Series.cshtml"
RenderPartial(new _SeriesTilesGroupedByDifficulty(), model);

            
            #line default
            #line hidden

            
            #line 54 ".\Series.cshtml"
                                                          
            }
            else
            {
                var seriesByDifficultyUrl = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series, PageParameters.GROUP_SERIES_BY, "Difficulty");
                var releaseScheduleUrl = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ReleaseSchedule); 

            
            #line default
            #line hidden
WriteLiteral("                <div");

WriteLiteral(" class=\"series-alternative-views-link-container\"");

WriteLiteral(">\r\n                    <a");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>("", new System.Action<System.IO.TextWriter>(
__razor_attribute_value_writer => {

WriteLiteral(seriesByDifficultyUrl);

}
), false));

WriteLiteral(">Group by difficulty</a> |\r\n                    <a");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>("", new System.Action<System.IO.TextWriter>(
__razor_attribute_value_writer => {

WriteLiteral(releaseScheduleUrl);

}
), false));

WriteLiteral(">View release schedule</a>\r\n                </div>\r\n");

            
            #line 62 ".\Series.cshtml"
RenderPartial(new _SeriesTilesDefaultLayout(), model);

            
            #line default
            #line hidden

            
            #line 62 ".\Series.cshtml"
                                                         
            }

            
            #line default
            #line hidden
WriteLiteral("            ");

            
            #line 64 ".\Series.cshtml"
             if (session != null)
            {

            
            #line default
            #line hidden
WriteLiteral("                <!-- Key -->\r\n");

WriteLiteral("                <p");

WriteLiteral(" style=\"color:#777777;font-size:14px;\"");

WriteLiteral(">\r\n                    Note: The numbers on each tile indicate the number of published" +
" episodes in that series. White dots indicate that there is at least one unread" +
" episode.\r\n                </p>\r\n");

            
            #line 69 ".\Series.cshtml"
            }

            
            #line default
            #line hidden
WriteLiteral("        </div>\r\n    </div>\r\n</div>");

        }
    }
}
#pragma warning restore 1591
