/*
 * Builds the data for the dashboard page by loading the current user's reading history, bookmarks,
 * favourite series, activity scores, recent releases and a promotion. InitializeAsync first
 * records a dashboard-view credit, then starts several data-store queries at once and awaits them
 * as each result is needed. One ArticleReadStatusAggregator, built from the user's article
 * statuses, gives read states to every article and series list. Recent views and bookmarks are
 * turned into a shared ArticleInstanceMoment shape so that a single loader builds both lists and
 * converts their times into the user's chosen time zone.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using Newtonsoft.Json;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.SatoriReader.Mobile
{
    /// <summary>
    /// Every list and value below is filled by InitializeAsync, so the properties stay null until
    /// it has finished.
    /// </summary>
    public class DashboardPageViewModel : WebViewPageViewModel
    {
        SatoriReaderEngine engine;

        public List<SeriesListItemViewModel> FavoritedSeries { get; private set; }
        public List<ArticleInstanceListItemViewModel> RecentArticles { get; private set; }
        public List<ArticleInstanceListItemViewModel> BookmarkedArticles { get; private set; }
        public List<ArticleSetListItemViewModel> RecentlyReleasedArticleSets { get; private set; }
        public List<UserActivityScore> ActivityScores { get; private set; }
        /// <summary>
        /// JSON form of ActivityScores, built with the global serializer settings.
        /// </summary>
        public string ActivityScoresSerialized { get; private set; }
        /// <summary>
        /// InitializeAsync always sets this to zero.
        /// </summary>
        public int NumberOfReviewCardsDue { get; private set; }

        public Promotion Promotion { get; private set; }

        public DashboardPageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            var userID = engine.UserManager.CurrentUserSession.UserID;
            // The credit is awaited before the score query below is started.
            await engine.DataStore.UserHistory.IncrementUserActivityScoreAsync(userID, Constants.UsageCredit.DASHBOARD_VIEWED);
            // The score window runs from 186 days ago up to now, in device local time.
            var since = DateTime.Now.ToLocalTime().Subtract(TimeSpan.FromDays(186));
            var to = DateTime.Now.ToLocalTime();
            // These five queries are started without awaiting, so they run at the same time as the
            // time-zone preference lookup.
            var activityScoresTask = engine.DataStore.UserHistory.GetUserActivityScoresByDateAsync(userID, since, to);
            var startedArticlesTask = engine.DataStore.UserHistory.GetUserArticleViewsAsync(userID, ArticleReadState.Started, 100);
            var statusTask = engine.DataStore.UserHistory.GetUserArticleStatusAsync(userID);
            var favoriteSeriesTask = engine.DataStore.UserSettings.GetFavoriteSeriesCodesAsync(userID);
            var bookmarkedInstancesTask = engine.DataStore.UserSettings.GetArticleInstanceBookmarksAsync(userID);
            // The third argument is the fallback identifier passed to the lookup.
            var timeZoneIdentifier = await engine.DataStore.UserSettings.GetUserPreferenceAsync(userID, Constants.Preferences.LOCAL_TIMEZONE_ID_SETTING, Constants.Defaults.LOCAL_TIMEZONE_ID_SETTING);
            DateTimeZone zone = DateTimeUtilities.GetDateTimeZone(timeZoneIdentifier, true);

            var statuses = await statusTask;
            // This one aggregator is reused for the recent, favourite and bookmarked lists.
            var aggregator = new ArticleReadStatusAggregator(statuses);

            // At most 10 recent articles are built before the access filter below runs, so the
            // final list can hold fewer than 10.
            RecentArticles = await GetRecentArticleInfoAsync(await startedArticlesTask, aggregator, zone, 10, engine);
            RecentArticles = RecentArticles.Where(i => ArticleVisibilityExtensionMethodsMobile.IsAccessibleForUser(i.Instance, engine.UserManager.CurrentUserSession)).ToList();

            ActivityScores = await activityScoresTask;
            ActivityScoresSerialized = JsonConvert.SerializeObject(ActivityScores, SerializationUtilities.GetGlobalJsonSettings(false));
            NumberOfReviewCardsDue = 0;
            var favorites = await favoriteSeriesTask;
            var bookmarks = await bookmarkedInstancesTask;
            FavoritedSeries = await GetFavoritedSeriesInfoAsync(favorites, aggregator, engine);
            BookmarkedArticles = await GetBookmarkedArticleInfoAsync(bookmarks, aggregator, zone, 100, engine);
            // Synchronous: it reads only the in-memory article hierarchy.
            RecentlyReleasedArticleSets = GetRecentlyReleasedArticleSetInfo(engine, zone);
            Promotion = await MobilePromotionUtilities.GetTopMatchingReadyPromotionAsync(await engine.DataStore.Promotions.GetPromotionsAsync(), Session, SatoriReaderApplication.Current.Environment.Platform);
        }

        /// <summary>
        /// Keeps the order of favoriteSeriesCodes and adds one item per code, so a duplicate code
        /// gives duplicate items. No awaited work happens here, so the list is wrapped in a
        /// completed task.
        /// </summary>
        static Task<List<SeriesListItemViewModel>> GetFavoritedSeriesInfoAsync(List<string> favoriteSeriesCodes, ArticleReadStatusAggregator aggregator, SatoriReaderEngine engine)
        {
            var items = new List<SeriesListItemViewModel>();
            foreach (var code in favoriteSeriesCodes)
            {
                var s = engine.ArticleHierarchy.GetArticleSeries(code);
                var status = aggregator.GetStatus(s);

                items.Add(new SeriesListItemViewModel(s, status));
            }

            return Task.FromResult(items);
        }

        static async Task<List<ArticleInstanceListItemViewModel>> GetRecentArticleInfoAsync(IEnumerable<UserArticleView> views, ArticleReadStatusAggregator aggregator, DateTimeZone zone, int take, SatoriReaderEngine engine)
        {
            // Skips codes that are missing from the hierarchy and keeps only the first view of
            // each code in input order. The views are then sorted newest first and cut to take.
            // For example, views A(day 1), B(day 3), A(day 5) give groups A→day 1 and B→day 3, so
            // the order is B, then A.
            return await GetArticleInstanceListItemsAsync(views.Where(a => engine.ArticleHierarchy.HasArticleInstance(a.Code)).GroupBy(a => a.Code).Select(g => g.First()).OrderByDescending(i => i.WhenViewed).Take(take).ToList().Select(a => new ArticleInstanceMoment { Code = a.Code, When = a.WhenViewed }), aggregator, zone, engine);
        }

        static async Task<List<ArticleInstanceListItemViewModel>> GetBookmarkedArticleInfoAsync(IEnumerable<UserArticleInstanceBookmark> bookmarks, ArticleReadStatusAggregator aggregator, DateTimeZone zone, int take, SatoriReaderEngine engine)
        {
            // Follows the same steps as the recent list but uses bookmark codes and times. The
            // query stays lazy, so it only runs while the loader below enumerates it.
            return await GetArticleInstanceListItemsAsync(bookmarks.Where(b => engine.ArticleHierarchy.HasArticleInstance(b.ArticleCode)).GroupBy(a => a.ArticleCode).Select(g => g.First()).OrderByDescending(i => i.WhenBookmarked).Take(take).Select(a => new ArticleInstanceMoment { Code = a.ArticleCode, When = a.WhenBookmarked }), aggregator, zone, engine);
        }

        /// <summary>
        /// Loads each instance one after another and keeps the input order. Instances that have no
        /// article set or series are left out, so the result can be shorter than the input.
        /// </summary>
        static async Task<List<ArticleInstanceListItemViewModel>> GetArticleInstanceListItemsAsync(IEnumerable<ArticleInstanceMoment> moments, ArticleReadStatusAggregator aggregator, DateTimeZone zone, SatoriReaderEngine engine)
        {
            var results = new List<ArticleInstanceListItemViewModel>();

            foreach (var moment in moments)
            {
                var instance = await engine.ArticleHierarchy.GetArticleInstanceAsync(moment.Code, false);

                // Turns the stored moment into an offset in the user's chosen zone, for display.
                DateTimeOffset asOfTime = DateTimeUtilities.GetLocalDateTimeOffset(moment.When, zone);
                var status = aggregator.GetReadState(instance);

                if (instance.ArticleSet != null && instance.ArticleSet.Series != null)
                {
                    var item = new ArticleInstanceListItemViewModel(instance, asOfTime, status);
                    results.Add(item);
                }
            }

            return results;
        }

        static List<ArticleSetListItemViewModel> GetRecentlyReleasedArticleSetInfo(SatoriReaderEngine engine, DateTimeZone userTimeZone)
        {
            // Fixed lower bound for the release cutoff.
            var snapshotStarted = new DateTimeOffset(2016, 12, 7, 0, 0, 0, TimeSpan.FromHours(0));

            var cutoff = DateTimeOffset.Now - TimeSpan.FromDays(30);
            // The cutoff is 30 days ago, unless that falls before the fixed start, in which case
            // the fixed start is used.
            cutoff = cutoff < snapshotStarted ? snapshotStarted : cutoff;

            // Sets must be marked published and released strictly after the cutoff; the newest
            // comes first.
            var recentSets = engine.ArticleHierarchy.ArticleSets.Where(s => s.WhenPublished > cutoff && s.IsPublished).OrderByDescending(s => s.WhenPublished);

            var results = new List<ArticleSetListItemViewModel>();
            foreach (var s in recentSets)
            {
                DateTimeOffset asOfTime = DateTimeUtilities.GetLocalDateTimeOffset(s.WhenPublished, userTimeZone);
                var instance = new ArticleSetListItemViewModel(s, true, true, false, asOfTime);
                // Each item gets the current session after it is built.
                instance.CurrentUserSession = engine.UserManager.CurrentUserSession;
                results.Add(instance);
            }

            return results;
        }

        /// <summary>
        /// Common shape for a recent view or a bookmark, so one loader can build both lists.
        /// </summary>
        class ArticleInstanceMoment
        {
            public string Code { get; set; }
            public DateTimeOffset When { get; set; }
        }
    }
}
