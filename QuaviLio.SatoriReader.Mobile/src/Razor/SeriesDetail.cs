namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System;
    using System.Linq;
    
    #line 1 ".\SeriesDetail.cshtml"
    using QuaviLio.Meltetec.Common;
    
    #line default
    #line hidden
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorTemplatePreprocessor", "17.1.0.329")]
    public class SeriesDetail : RazorBase
    {
#line hidden
        public override void Execute()
        {
            
            #line 3 ".\SeriesDetail.cshtml"
      
    SeriesDetailPageViewModel model = this.GetModel<SeriesDetailPageViewModel>();
    UserSession session = model.Session;

            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n<script");

WriteLiteral(" type=\"text/javascript\"");

WriteLiteral(">\r\n    var sorter = null;\r\n\r\n    function init() {\r\n        sorter = new Sort" +
"Helper(\"#sortable-item-container\", \".series-detail-grid-item\");\r\n        sorter." +
"addDimension(new SortDimension(\"date\", \"data-sort-date\", null, true), new SortC" +
"ontrol(\"#sort-date\", \"Date\", \"sort-control-on\", \"sort-control-off\"));\r\n        " +
"sorter.addDimension(new SortDimension(\"unread\", \"data-sort-unread\", null, true" +
"), new SortControl(\"#sort-unread\", \"Unread\", \"sort-control-on\", \"sort-control" +
"-off\"));\r\n        sorter.addDimension(new SortDimension(\"bookmarked\", \"data-" +
"sort-bookmarked\", null, true), new SortControl(\"#sort-bookmarked\", \"Bookmarke" +
"d\", \"sort-control-on\", \"sort-control-off\"));\r\n        sorter.addDimension(ne" +
"w SortDimension(\"difficulty\", \"data-sort-difficulty-asc\", \"data-sort-difficul" +
"ty-desc\", true), new SortControl(\"#sort-difficulty\", \"Difficulty\", \"sort-cont" +
"rol-on\", \"sort-control-off\"));\r\n        sorter.setInitialSort(\"date\", SortDir" +
"ection.Ascending);\r\n    }\r\n\r\n</script>\r\n<style>\r\n    ");

WriteLiteral(@"@media (max-width:450px) {
        .remove-on-narrow {
            display: none;
        }
    }
</style>

<div");

WriteLiteral(" class=\"main\"");

WriteLiteral(">\r\n    \r\n    <div");

WriteLiteral(" class=\"series-detail-header small\"");

WriteAttribute("style", " style=\"", "\"", new System.Tuple<string, object, bool>("", "background-image:url(\'", true), new System.Tuple<string, object, bool>("", HtmlRenderHelpers.GetFullExternalImagePath(model.Series.ImageName2x1), false), new System.Tuple<string, object, bool>("", "\');", true));

WriteLiteral("></div>\r\n    <div");

WriteLiteral(" class=\"series-detail-header medium\"");

WriteAttribute("style", " style=\"", "\"", new System.Tuple<string, object, bool>("", "background-image:url(\'", true), new System.Tuple<string, object, bool>("", HtmlRenderHelpers.GetFullExternalImagePath(model.Series.ImageName4x1), false), new System.Tuple<string, object, bool>("", "\');", true));

WriteLiteral("></div>\r\n    <div");

WriteLiteral(" class=\"series-detail-header large\"");

WriteAttribute("style", " style=\"", "\"", new System.Tuple<string, object, bool>("", "background-image:url(\'", true), new System.Tuple<string, object, bool>("", HtmlRenderHelpers.GetFullExternalImagePath(model.Series.ImageName6x1), false), new System.Tuple<string, object, bool>("", "\');", true));

WriteLiteral("></div>\r\n\r\n");

            
            #line 54 ".\SeriesDetail.cshtml"
    
            
            #line default
            #line hidden

            
            #line 55 ".\SeriesDetail.cshtml"
        var seriesTitleDescriptionAreaModel = new SeriesDetailTitleDescriptionAreaModel(model.Series.Code, model.Series.Title, model.Series.Description, model.IsFavorite, true);
        RenderPartial(new _SeriesDetailTitleDescriptionArea(), seriesTitleDescriptionAreaModel);
    
            
            #line default
            #line hidden

            
            #line 57 ".\SeriesDetail.cshtml"
     
            
            #line default
            #line hidden
WriteLiteral("\r\n\r\n    <div");

WriteLiteral(" class=\"series-detail-sort-bar\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"content-safe\"");

WriteLiteral(">\r\n            <span");

WriteLiteral(" class=\"sort-heading\"");

WriteLiteral(">SORT BY: </span>\r\n            <span");

WriteLiteral(" id=\"sort-date\"");

WriteLiteral(" class=\"sort-control sort-control-on\"");

WriteLiteral(" onclick=\"sorter.sort(\'date\');\"");

WriteLiteral(">DATE &uarr;</span>\r\n            <span");

WriteLiteral(" class=\"sort-separator\"");

WriteLiteral(">|</span>\r\n            <span");

WriteLiteral(" id=\"sort-unread\"");

WriteLiteral(" class=\"sort-control sort-control-off\"");

WriteLiteral(" onclick=\"sorter.sort(\'unread\', \'date\');\"");

WriteLiteral(">UNREAD</span>\r\n            <span");

WriteLiteral(" class=\"sort-separator\"");

WriteLiteral(">|</span>\r\n            <span");

WriteLiteral(" id=\"sort-bookmarked\"");

WriteLiteral(" class=\"sort-control sort-control-off\"");

WriteLiteral(" onclick=\"sorter.sort(\'bookmarked\', \'date\');\"");

WriteLiteral(">BOOKMARKED</span>\r\n        </div>\r\n    </div>\r\n\r\n    <div");

WriteLiteral(" class=\"content-safe\"");

WriteLiteral(">\r\n        <div");

WriteLiteral(" class=\"content-no-control-panel\"");

WriteLiteral(" id=\"sortable-item-container\"");

WriteLiteral(">\r\n");

            
            #line 73 ".\SeriesDetail.cshtml"
              
            if (model != null && model.Sets != null && model.Sets.Count > 0)
            {

            
            #line default
            #line hidden

            
            #line 76 ".\SeriesDetail.cshtml"
                 foreach (ArticleSet set in model.Sets.Where(s => s.IsVisibleForUser(session)).OrderBy(s => s.Order))
                {
                    var visibleInstances = set.Instances?.Where(i => i.IsVisibleForUser(session)).OrderBy(i => i.Order);
                    var firstVisibleInstance = visibleInstances?.FirstOrDefault();

                    if (firstVisibleInstance != null)
                    {

            
            #line default
            #line hidden
WriteLiteral("                        <a");

WriteAttribute("name", " name=\"", "\"", new System.Tuple<string, object, bool>("", set.Code, false));

WriteLiteral("></a>\r\n");

WriteLiteral("                        <div");

WriteLiteral(" class=\"series-detail-grid-item\"");

WriteLiteral(" data-sort-date=\"");

            
            #line 83 ".\SeriesDetail.cshtml"
                                                                                                              Write(model.GetSortScore(set.Code, "Date"));

            
            #line default
            #line hidden
WriteLiteral("\"");

WriteLiteral(" data-sort-unread=\"");

            
            #line 83 ".\SeriesDetail.cshtml"
                                                                                                                                                                        Write(model.GetSortScore(set.Code, "Unread"));

            
            #line default
            #line hidden
WriteLiteral("\"");

WriteLiteral(" data-sort-bookmarked=\"");

            
            #line 83 ".\SeriesDetail.cshtml"
                                                                                                                                                                                                                         Write(model.GetSortScore(set.Code, "Bookmarked"));

            
            #line default
            #line hidden
WriteLiteral("\"");

WriteLiteral(">\r\n\r\n                            <div");

WriteLiteral(" class=\"series-detail-grid-left\"");

WriteLiteral(">\r\n                                <a");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, PageParameters.ARTICLE_INSTANCE_CODE, firstVisibleInstance.Code), false));

WriteLiteral(">");

            
            #line 85 ".\SeriesDetail.cshtml"
                                                                                                                                                                                                                     
            RenderPartial(new _LazyArticleSetImage(), new LazyArticleSetImageViewModel(set.Code, set.ImageName, set.ImageIsAvailableLocally, "photo"));

            
            #line default
            #line hidden
WriteLiteral("</a>\r\n                            </div>\r\n                            <div");

WriteLiteral(" class=\"series-detail-grid-right\"");

WriteLiteral(">\r\n");

            
            #line 88 ".\SeriesDetail.cshtml"
                                   
                                if (!set.IsAccessibleForUser(session))
                                {

            
            #line default
            #line hidden
WriteLiteral("                                    <div");

WriteLiteral(" class=\"badges\"");

WriteLiteral(">\r\n                                        <div");

WriteLiteral(" class=\"badge pro\"");

WriteLiteral(" title=\"This article is available to subscribers.\"");

WriteLiteral(">Pro</div>\r\n                                    </div>\r\n");

            
            #line 92 ".\SeriesDetail.cshtml"
                                }

            
            #line default
            #line hidden
WriteLiteral("\r\n");

            
            #line 94 ".\SeriesDetail.cshtml"
                                 if (set.EpisodeNumber > 0)
                                {

            
            #line default
            #line hidden
WriteLiteral("                                    <div");

WriteLiteral(" class=\"episode-number\"");

WriteLiteral(">Episode ");

            
            #line 96 ".\SeriesDetail.cshtml"
                                                                       Write(set.EpisodeNumber);

            
            #line default
            #line hidden
WriteLiteral("</div>\r\n");

            
            #line 97 ".\SeriesDetail.cshtml"
                                }

            
            #line default
            #line hidden
WriteLiteral("                                <div");

WriteLiteral(" class=\"title\"");

WriteLiteral(">\r\n");

            
            #line 99 ".\SeriesDetail.cshtml"
                                    var title = set.Title;
                                    if (set.WhenPublished >= DateTimeOffset.UtcNow.Subtract(TimeSpan.FromDays(7)))
                                    {
                                        title = "[NEW] " + title;
                                    }

                                    var url = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, PageParameters.ARTICLE_INSTANCE_CODE, firstVisibleInstance.Code);

            
            #line default
            #line hidden
WriteLiteral("\r\n");

            
            #line 105 ".\SeriesDetail.cshtml"
                               RenderFormattedHtmlLink(title, url);

            
            #line default
            #line hidden
WriteLiteral("\r\n                                </div>\r\n                                <div");

WriteLiteral(" class=\"description\"");

WriteLiteral(">");

            
            #line 107 ".\SeriesDetail.cshtml"
                                                        RenderFormattedHtml(set.Description);

            
            #line default
            #line hidden
WriteLiteral("</div>\r\n                                <div");

WriteLiteral(" class=\"notes\"");

WriteLiteral("><span");

WriteLiteral(" class=\"notes-header\"");

WriteLiteral(">Notes: </span>");

            
            #line 108 ".\SeriesDetail.cshtml"
                                                         RenderFormattedHtml(set.Notes);

            
            #line default
            #line hidden
WriteLiteral("</div>\r\n                                \r\n                                <table");

WriteLiteral(" cellpadding=\"0\"");

WriteLiteral(" cellspacing=\"0\"");

WriteLiteral(" border=\"0\"");

WriteLiteral(" class=\"editions-table\"");

WriteLiteral(">\r\n                                    <tr");

WriteLiteral(" class=\"header\"");

WriteLiteral(">\r\n                                        <td>Editions</td>\r\n                     " +
"                   <td>Status</td>\r\n                                        <td>" +
"Total Readers</td>\r\n                                        <td><img");

WriteLiteral(" class=\"bookmarked\"");

WriteLiteral(" src=\"images/bookmark-column-header.png\"");

WriteLiteral(" /></td>\r\n                                    </tr>\r\n\r\n");

            
            #line 116 ".\SeriesDetail.cshtml"
                                      
                                    foreach (ArticleInstance instance in visibleInstances)
                                    {
                                        var difficulty = instance.Difficulty;
                                        var status = model.GetArticleReadStateFriendlyName(instance.Code);
                                        var isBookmarked = model.ArticleIsBookmarked(instance.Code);

            
            #line default
            #line hidden
WriteLiteral("                                        <tr");

WriteLiteral(" class=\"edition\"");

WriteLiteral(">\r\n                                            <td><a");

WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, PageParameters.ARTICLE_INSTANCE_CODE, instance.Code), false));

WriteLiteral(" class=\"edition-link\"");

WriteLiteral(">");

            
            #line 123 ".\SeriesDetail.cshtml"
                                                                                                                                                                                                           Write(difficulty);

            
            #line default
            #line hidden
WriteLiteral("</a></td>\r\n                                            <td>");

            
            #line 124 ".\SeriesDetail.cshtml"
                                           Write(status);

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                                            <td>");

            
            #line 125 ".\SeriesDetail.cshtml"
                                           Write((instance.Metrics == null) ? 0 : (instance.Metrics.TotalStarted + instance.Metrics.TotalCompleted));

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                                            <td>");

            
            #line 126 ".\SeriesDetail.cshtml"
                                           if (isBookmarked)
                                            {

            
            #line default
            #line hidden
WriteLiteral("                                                    <img");

WriteLiteral(" class=\"bookmarked\"");

WriteLiteral(" src=\"images/bookmark-on.png\"");

WriteLiteral(" />\r\n");

            
            #line 128 ".\SeriesDetail.cshtml"
                                            }

            
            #line default
            #line hidden
WriteLiteral("</td>\r\n                                        </tr>\r\n");

            
            #line 130 ".\SeriesDetail.cshtml"
                                    }

            
            #line default
            #line hidden
WriteLiteral("                                </table>\r\n\r\n                            </div>\r\n    " +
"                        <div");

WriteLiteral(" style=\"clear:both;\"");

WriteLiteral("></div>\r\n\r\n                            <div");

WriteLiteral(" class=\"series-detail-separator\"");

WriteLiteral("></div>\r\n                        </div>\r\n");

            
            #line 137 ".\SeriesDetail.cshtml"
                    }
                }
                
            }

            
            #line default
            #line hidden
WriteLiteral("\r\n        </div>\r\n    </div>\r\n</div>\r\n");

        }
    }
}
#pragma warning restore 1591
