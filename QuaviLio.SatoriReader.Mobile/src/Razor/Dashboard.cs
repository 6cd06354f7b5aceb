namespace QuaviLio.SatoriReader.Mobile.Razor
{
    using System.CodeDom.Compiler;
    using QuaviLio.Meltetec.Common;

    /// <summary>
    /// Class representing the Dashboard.cshtml view.
    /// </summary>
    [GeneratedCode("RazorTemplatePreprocessor", "16.10.0.230")]
    public class Dashboard : RazorBase
    {
        /// <inheritdoc/>
        public override void Execute()
        {
            var viewModel = this.GetModel<DashboardPageViewModel>();
            UserSession session = viewModel.Session;

            WriteLiteral("\r\n\r\n<script");

            WriteLiteral(" type=\"text/javascript\"");

            WriteLiteral(">\r\n\r\n    var heatmap = null;\r\n    var categoryRadioButtonSet = null;\r\n    var articleRadioButtonSet = null;\r\n\r\n    $(function () {\r\n\r\n        var activityScores = ");

            WriteLiteral(viewModel.ActivityScoresSerialized);

            WriteLiteral(";\r\n\r\n        heatmap = new Heatmap(activityScores, 180, document.getElementById(\"heatmap\"));\r\n        heatmap.init();\r\n        heatmap.render();\r\n\r\n        categoryRadioButtonSet = new RadioButtonSet(\r\n            [\r\n                new RadioButton(\"dashboard-category-view-control-articles\"),\r\n                new RadioButton(\"dashboard-category-view-control-stats\"),\r\n                new RadioButton(\"dashboard-category-view-control-feedback\")\r\n            ]\r\n        );\r\n\r\n        articleRadioButtonSet = new RadioButtonSet(\r\n            [\r\n                new RadioButton(\"dashboard-articles-view-control-recent\"),\r\n                new RadioButton(\"dashboard-articles-view-control-bookmarked\"),\r\n                new RadioButton(\"dashboard-articles-view-control-favorited\"),\r\n                new RadioButton(\"dashboard-articles-view-control-new\")\r\n            ]\r\n        );\r\n    });\r\n\r\n    function showTopLevelCategory(id) {\r\n\r\n        var controls = ['#dashboard-articles-view-controls', '#dashboard-stats-view-controls', '#dashboard-feedback-view-controls'];\r\n        var containers = ['#dashboard-category-articles', '#dashboard-category-stats', '#dashboard-category-feedback'];\r\n        \r\n        for (var i = 0; i < controls.length; i++) {\r\n            var show = controls[i] == id;\r\n            configureShowAndHideCss(controls[i], show);\r\n            configureShowAndHideCss(containers[i], show);\r\n        }\r\n    }\r\n\r\n    function showArticleCategory(id) {\r\n        var categories = [\"#dashboard-recent-articles\", \"#dashboard-bookmarked-articles\", \"#dashboard-favorited-series\", \"#dashboard-new\"];\r\n\r\n        for (var j = 0; j < categories.length; j++) {\r\n            if (categories[j] == id) {\r\n                $(categories[j]).show();\r\n            }\r\n            else {\r\n                $(categories[j]).hide();\r\n            }\r\n        }\r\n    }\r\n\r\n    function configureShowAndHideCss(idIncludingPoundSign, show) {\r\n        if (show) {\r\n            $(idIncludingPoundSign).addClass(\"show\");\r\n            $(idIncludingPoundSign).removeClass(\"hide\");\r\n        }\r\n        else {\r\n            $(idIncludingPoundSign).addClass(\"hide\");\r\n            $(idIncludingPoundSign).removeClass(\"show\");\r\n        }\r\n    }\r\n\r\n\r\n</script>\r\n\r\n<style>\r\n    .heart {\r\n        color:red;\r\n        font-size:10px;\r\n        vertical-align:middle;\r\n    }\r\n\r\n    .heart.big {\r\n        font-size:16px;\r\n    }\r\n\r\n    ");

            WriteLiteral("\r\n    #dashboard-top-nav .dashboard-view-control {\r\n        vertical-align:bottom;\r\n    }\r\n</style>\r\n\r\n");

            RenderPartial<_PromotionPrimaryCallToAction, Promotion>(new _PromotionPrimaryCallToAction(), viewModel.Promotion);

            WriteLiteral("\r\n\r\n<div");

            WriteLiteral(" class=\"main\"");

            WriteLiteral(">\r\n    <div");

            WriteLiteral(" class=\"dashboard-header\"");

            WriteLiteral(">\r\n        <div");

            WriteLiteral(" class=\"content-safe\"");

            WriteLiteral(">\r\n            <h1>Dashboard</h1>\r\n        </div>\r\n    </div>\r\n\r\n    <div");

            WriteLiteral(" class=\"content-safe\"");

            WriteLiteral(">\r\n        <div");

            WriteLiteral(" class=\"content-no-control-panel\"");

            WriteLiteral(">\r\n            <div");

            WriteLiteral(" id=\"dashboard\"");

            WriteLiteral(">\r\n                <div");

            WriteLiteral(" id=\"dashboard-left-column\"");

            WriteLiteral(">\r\n\r\n                    <div");

            WriteLiteral(" id=\"dashboard-top-nav\"");

            WriteLiteral(">\r\n                        <div");

            WriteLiteral(" id=\"dashboard-category-view-control-articles\"");

            WriteLiteral(" class=\"dashboard-view-control on\"");

            WriteLiteral(" onclick=\"showTopLevelCategory('#dashboard-articles-view-controls');\"");

            WriteLiteral(">My Content</div>\r\n                        <div");

            WriteLiteral(" id=\"dashboard-category-view-control-stats\"");

            WriteLiteral(" class=\"dashboard-view-control off\"");

            WriteLiteral(" onclick=\"showTopLevelCategory('#dashboard-stats-view-controls');\"");

            WriteLiteral(">My Stats</div>\r\n                        <div");

            WriteLiteral(" id=\"dashboard-category-view-control-feedback\"");

            WriteLiteral(" class=\"dashboard-view-control off\"");

            WriteLiteral(" onclick=\"showTopLevelCategory('#dashboard-feedback-view-controls');\"");

            WriteLiteral(">My Feedback <span");

            WriteLiteral(" class=\"heart\"");

            WriteLiteral(">&#10084;</span></div>\r\n                    </div>\r\n\r\n                    <div");

            WriteLiteral(" id=\"dashboard-articles-view-controls\"");

            WriteLiteral(" class=\"dashboard-second-level-view-controls\"");

            WriteLiteral(">\r\n                        <div");

            WriteLiteral(" id=\"dashboard-articles-view-control-recent\"");

            WriteLiteral(" class=\"dashboard-view-control on\"");

            WriteLiteral(" onclick=\"showArticleCategory('#dashboard-recent-articles');\"");

            WriteLiteral("><span");

            WriteLiteral(" class=\"long\"");

            WriteLiteral(">Started</span><span");

            WriteLiteral(" class=\"short\"");

            WriteLiteral(">Started</span></div>\r\n                        <div");

            WriteLiteral(" id=\"dashboard-articles-view-control-bookmarked\"");

            WriteLiteral(" class=\"dashboard-view-control off\"");

            WriteLiteral(" onclick=\"showArticleCategory('#dashboard-bookmarked-articles');\"");

            WriteLiteral("><span");

            WriteLiteral(" class=\"long\"");

            WriteLiteral(">Bookmarked Episodes</span><span");

            WriteLiteral(" class=\"short\"");

            WriteLiteral(">Bookmarked</span></div>\r\n                        <div");

            WriteLiteral(" id=\"dashboard-articles-view-control-favorited\"");

            WriteLiteral(" class=\"dashboard-view-control off\"");

            WriteLiteral(" onclick=\"showArticleCategory('#dashboard-favorited-series');\"");

            WriteLiteral("><span");

            WriteLiteral(" class=\"long\"");

            WriteLiteral(">Favorite Series</span><span");

            WriteLiteral(" class=\"short\"");

            WriteLiteral(">Favs</span></div>\r\n                        <div");

            WriteLiteral(" id=\"dashboard-articles-view-control-new\"");

            WriteLiteral(" class=\"dashboard-view-control off\"");

            WriteLiteral(" onclick=\"showArticleCategory('#dashboard-new');\"");

            WriteLiteral("><span");

            WriteLiteral(" class=\"long\"");

            WriteLiteral(">Newly Released</span><span");

            WriteLiteral(" class=\"short\"");

            WriteLiteral(">New</span></div>\r\n                    </div>\r\n\r\n                    <div");

            WriteLiteral(" id=\"dashboard-stats-view-controls\"");

            WriteLiteral(" class=\"dashboard-second-level-view-controls\"");

            WriteLiteral(">\r\n                        <div");

            WriteLiteral(" id=\"dashboard-stats-view-control-all\"");

            WriteLiteral(" class=\"dashboard-view-control on\"");

            WriteLiteral(">All</div>\r\n                    </div>\r\n\r\n                    <div");

            WriteLiteral(" id=\"dashboard-feedback-view-controls\"");

            WriteLiteral(" class=\"dashboard-second-level-view-controls\"");

            WriteLiteral(">\r\n                        <div");

            WriteLiteral(" id=\"dashboard-feedback-view-control-all\"");

            WriteLiteral(" class=\"dashboard-view-control on\"");

            WriteLiteral(">All</div>\r\n                    </div>\r\n \r\n                    <div");

            WriteLiteral(" id=\"dashboard-category-articles\"");

            WriteLiteral(" class=\"dashboard-category\"");

            WriteLiteral(">\r\n                        <div");

            WriteLiteral(" id=\"dashboard-favorited-series\"");

            WriteLiteral(">\r\n                            <h2>My Favorite Series</h2>\r\n                            <p");

            WriteLiteral(" class=\"dashboard-description\"");

            WriteLiteral(">\r\n                                Add or remove a series to your favorites by clicking the heart icon on the series detail page.\r\n                            </p>\r\n\r\n");



            if (viewModel.FavoritedSeries.Count == 0)
            {

                WriteLiteral("                                <p");

                WriteLiteral(" class=\"dashboard-description\"");

                WriteLiteral(">\r\n                                    <strong>You don\'t currently have any favorited series.</strong>\r\n                                    <text>Why not </text>\r\n                                    <a");

                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] { System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series), false)});

                WriteLiteral(">browse the series page</a>\r\n                                    <text> and pick out a few you like?</text>\r\n                                </p>\r\n");

            }

            WriteLiteral("\r\n");


            foreach (var series in viewModel.FavoritedSeries)
            {
                RenderPartial<_ArticleSeriesListItem, SeriesListItemViewModel>(new _ArticleSeriesListItem(), series);
            }




            WriteLiteral("\r\n                        </div>\r\n                        <div");

            WriteLiteral(" id=\"dashboard-bookmarked-articles\"");

            WriteLiteral(">\r\n\r\n                            <h2>My Bookmarked Episodes</h2>\r\n                            <p");

            WriteLiteral(" class=\"dashboard-description\"");

            WriteLiteral(">\r\n                                Add or remove a bookmark by tapping the bookmark icon within an episode.\r\n                            </p>\r\n\r\n");


            if (viewModel.BookmarkedArticles != null && viewModel.BookmarkedArticles.Count > 0)
            {
                foreach (var instance in viewModel.BookmarkedArticles)
                {

                    RenderPartial<_ArticleInstanceListItem, ArticleInstanceListItemViewModel>(new _ArticleInstanceListItem(), instance);
                }
            }
            else
            {
                WriteLiteral("                                <p");

                WriteLiteral(" class=\"dashboard-description\"");

                WriteLiteral("><strong>You don\'t have any bookmarked episodes. </strong> \r\n                                Why not <a");

                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] { System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series), false)});

                WriteLiteral(">read some</a> now?</p>\r\n");

            }



            WriteLiteral("                        </div>\r\n                        <div");

            WriteLiteral(" id=\"dashboard-recent-articles\"");

            WriteLiteral(">\r\n                            <h2>Recently Read</h2>\r\n                            <p");

            WriteLiteral(" class=\"dashboard-description\"");

            WriteLiteral(">\r\n                                Reviewing content you\'ve recently read is a simple but powerful way to reinforce what you\'ve learned and\r\n                                understand the context more deeply.\r\n                            </p>\r\n                            <p");

            WriteLiteral(" class=\"dashboard-description\"");

            WriteLiteral(">\r\n                                Below are episodes you\'ve recently <strong>started</strong>\r\n                                but haven\'t yet marked as <strong>completed</strong>.\r\n\r\n                                ");

            WriteLiteral("\r\n                                ");

            WriteLiteral("\r\n                            </p>\r\n\r\n");


            if (viewModel.RecentArticles != null && viewModel.RecentArticles.Count > 0)
            {
                foreach (var instance in viewModel.RecentArticles)
                {

                    RenderPartial<_ArticleInstanceListItem, ArticleInstanceListItemViewModel>(new _ArticleInstanceListItem(), instance);
                }
            }
            else
            {
                WriteLiteral("                                <p");

                WriteLiteral(" class=\"dashboard-description\"");

                WriteLiteral("><strong>You don\'t have any episodes in your history. </strong> \r\n                                Why not <a");

                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] { System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series), false)});

                WriteLiteral(">read some</a> now?\r\n                                </p>\r\n");

            }


            WriteLiteral("\r\n                        </div>\r\n                        <div");

            WriteLiteral(" id=\"dashboard-new\"");

            WriteLiteral(">\r\n                            <h2>Newly Released Episodes</h2>\r\n                            <p");

            WriteLiteral(" class=\"dashboard-description\"");

            WriteLiteral(">\r\n                                The following are episodes that have been released in the past 30 days.\r\n                            </p>\r\n\r\n");


            if (viewModel.RecentlyReleasedArticleSets != null && viewModel.RecentlyReleasedArticleSets.Count > 0)
            {
                foreach (var articleSetListItem in viewModel.RecentlyReleasedArticleSets)
                {

                    RenderPartial<_ArticleSetListItem, ArticleSetListItemViewModel>(new _ArticleSetListItem(), articleSetListItem);
                }
            }




            WriteLiteral("\r\n                        </div>\r\n                    </div>\r\n                </div>\r\n\r\n                <div");

            WriteLiteral(" id=\"dashboard-right-column\"");

            WriteLiteral(">\r\n                    <div");

            WriteLiteral(" id=\"dashboard-category-stats\"");

            WriteLiteral(" class=\"dashboard-category hide\"");

            WriteLiteral(">\r\n                        <h2>My Studylist</h2>\r\n\r\n");


            if (viewModel.NumberOfReviewCardsDue > 0)
            {

                WriteLiteral("                            <p");

                WriteLiteral(" class=\"dashboard-studylist-cards\"");

                WriteLiteral(">You currently have <strong>");

                Write(viewModel.NumberOfReviewCardsDue);

                WriteLiteral(" cards</strong> due to review.</p>\r\n");

                WriteLiteral("                            <p><a");

                WriteLiteral(" class=\"pure-button pure-button-primary\"");

                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] { System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Review), false)});

                WriteLiteral(">Go to Reviews Now</a></p>\r\n");

            }
            else
            {

                WriteLiteral("                            <p");

                WriteLiteral(" class=\"dashboard-studylist-cards\"");

                WriteLiteral(">\r\n                                <strong>You&rsquo;re all caught up!</strong>\r\n                                Why not \r\n                                <a");

                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] { System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series), false)});

                WriteLiteral(">read something interesting now</a>\r\n                                and add new words to your studylist?\r\n                            </p>\r\n");

            }

            WriteLiteral("\r\n                        <div");

            WriteLiteral(" class=\"dashboard-right-column-divider\"");

            WriteLiteral("></div>\r\n\r\n                        <h2>My Usage Heatmap</h2>\r\n                        <p");

            WriteLiteral(" class=\"dashboard-description\"");

            WriteLiteral(">\r\n                            The best way to go far with language is to study a little every day, even if just for a few minutes.\r\n                            This heatmap shows your use of Satori Reader over the past six months. Use Satori Reader every day to\r\n                            fill in as many squares as you can!\r\n                        </p>\r\n\r\n                        <div");

            WriteLiteral(" id=\"heatmap\"");

            WriteLiteral("></div>\r\n                        <div");

            WriteLiteral(" id=\"heatmap-key\"");

            WriteLiteral("><span");

            WriteLiteral(" class=\"heatmap-key-label\"");

            WriteLiteral(">Less </span><span");

            WriteLiteral(" class=\"heatmap-key-day\"");

            WriteLiteral("></span><span");

            WriteLiteral(" class=\"heatmap-key-day heat1\"");

            WriteLiteral("></span><span");

            WriteLiteral(" class=\"heatmap-key-day heat2\"");

            WriteLiteral("></span><span");

            WriteLiteral(" class=\"heatmap-key-day heat3\"");

            WriteLiteral("></span><span");

            WriteLiteral(" class=\"heatmap-key-day heat4\"");

            WriteLiteral("></span><span");

            WriteLiteral(" class=\"heatmap-key-label\"");

            WriteLiteral("> More</span></div>\r\n\r\n                        <div");

            WriteLiteral(" class=\"dashboard-right-column-divider\"");

            WriteLiteral("></div>\r\n\r\n");

            if (session == null || (!session.HasActiveSubscription && !session.IsEducator))
            {

                WriteLiteral("                            <h2>My Subscription Status</h2>\r\n");

                WriteLiteral("                            <p");

                WriteLiteral(" class=\"dashboard-description\"");

                WriteLiteral(">\r\n                                You are currently using Satori Reader as a Free user. Thank you! We hope you\'re enjoying it.\r\n                                When you\'re ready, subscribe for full access to our growing library.\r\n                            </p>\r\n");

                WriteLiteral("                            <p><a");

                WriteLiteral(" class=\"pure-button pure-button-primary\"");

                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] { System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Subscribe), false)});

                WriteLiteral(">Subscribe Now</a></p>\r\n");

                WriteLiteral("                            <div");

                WriteLiteral(" class=\"dashboard-right-column-divider\"");

                WriteLiteral("></div>\r\n");

            }

            WriteLiteral("\r\n");

            if (session != null && session.IsEducator)
            {

                WriteLiteral("                            <h2>My Educator Status</h2>\r\n");

                WriteLiteral("                            <p");

                WriteLiteral(" class=\"dashboard-description\"");

                WriteLiteral(">\r\n                                <b>Your educator account is all set up and you have full access to Satori Reader.</b>\r\n                                We\'ve also created an educational discount code for your students.\r\n                                You can find this code, along with instructions on how to use it suitable to copy-paste into an email to your students,\r\n                                in your \r\n                                <a");

                WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] { System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Account), false)});

                WriteLiteral(">Account</a>\r\n                                page.\r\n                            </p>\r\n");

                WriteLiteral("                            <div");

                WriteLiteral(" class=\"dashboard-right-column-divider\"");

                WriteLiteral("></div>\r\n");

            }

            WriteLiteral("\r\n                    </div>\r\n\r\n                    <div");

            WriteLiteral(" id=\"dashboard-category-feedback\"");

            WriteLiteral(" class=\"dashboard-category hide\"");

            WriteLiteral(">\r\n                        <h2>Discussion / Feedback</h2>\r\n                        <p");

            WriteLiteral(" class=\"dashboard-description\"");

            WriteLiteral(">\r\n                            <b>Your feedback is extremely valuable to us!</b> Please help make Satori Reader better by sharing your thoughts and insights on our discussion board.\r\n                        </p>\r\n                        <p><a");

            WriteLiteral(" class=\"pure-button pure-button-primary\"");

            WriteAttribute("href", " href=\"", "\"", new System.Tuple<string, object, bool>[] { System.Tuple.Create<string, object, bool>("", HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Discussion), false)});

            WriteLiteral(">Join Discussion Now</a></p>\r\n\r\n                        <h2");

            WriteLiteral(" style=\"margin-top:4px;\"");

            WriteLiteral(">App Rating <span");

            WriteLiteral(" class=\"heart big\"");

            WriteLiteral(">&#10084;</span></h2>\r\n                        <p");

            WriteLiteral(" class=\"dashboard-description\"");

            WriteLiteral(">\r\n                            <b>Are you enjoying Satori Reader? Please share the love!</b>\r\n                            Your app store review would mean the world to us.\r\n                        </p>\r\n                        <p><a");

            WriteLiteral(" class=\"pure-button pure-button-primary\"");

            WriteLiteral(" href=\"rate://satorireader\"");

            WriteLiteral(">Rate Satori Reader Now</a></p>\r\n                    </div>\r\n                </div>\r\n\r\n                <div");

            WriteLiteral(" style=\"clear:both;\"");

            WriteLiteral("></div>\r\n            </div>\r\n        </div>\r\n    </div>\r\n</div>");

        }
    }
}
