/*
 * Backs the series listing page. InitializeAsync collects the article sets published within the
 * last 30 days and loads the user's read statuses into an aggregator. It caches aggregated
 * statuses per series and per recent set, picks the top matching ready promotion for the session
 * and platform, and builds the tile layout helper with the requested grouping. The other members
 * read this state, so InitializeAsync must run first; GroupedBy, for instance, reads through
 * SeriesTileLayoutHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;

namespace QuaviLio.SatoriReader.Mobile
{
	public class SeriesPageViewModel : WebViewPageViewModel
	{
		private SatoriReaderEngine engine;

		// constructor parameters
		private bool isNewSubscription;
		private SeriesGrouping groupBy;

		// properties
		private List<ArticleSet> recentArticleSets;
		private ArticleReadStatusAggregator aggregator;
		private Dictionary<string, AggregatedArticleReadStatus> readStatusesBySeriesCode;
		private Dictionary<string, AggregatedArticleReadStatus> readStatusesBySetCode;

		// public properties
		public bool ShouldShowNewSubscriptionBanner { get; private set; }
		public ArticleSeriesTileLayoutHelper SeriesTileLayoutHelper { get; private set; }
		public SeriesGrouping GroupedBy => this.SeriesTileLayoutHelper.GroupedBy;
		public Promotion Promotion { get; private set; }
	
		public SeriesPageViewModel(SatoriReaderEngine engine, bool isNewSubscription, SeriesGrouping groupSeriesBy)
		{
			this.engine = engine;
			this.isNewSubscription = isNewSubscription;
			this.groupBy = groupSeriesBy;
		}

		public override async Task InitializeAsync()
		{
			await base.InitializeAsync();

			// banners
			this.ShouldShowNewSubscriptionBanner = isNewSubscription;

			var allSeries = this.engine.ArticleHierarchy.ArticleSeries;

			// recent articles
			this.recentArticleSets = this.engine.ArticleHierarchy.ArticleSets.Where(s => s.IsPublished && s.WhenPublished > DateTimeOffset.Now.Subtract(TimeSpan.FromDays(30))).ToList();

			// read statuses
			var userID = this.engine.UserManager.CurrentUserSession.UserID;
			var statuses = await this.engine.DataStore.UserHistory.GetUserArticleStatusAsync(userID);

			this.aggregator = new ArticleReadStatusAggregator(statuses);
			this.readStatusesBySeriesCode = new Dictionary<string, AggregatedArticleReadStatus>();
			this.readStatusesBySetCode = new Dictionary<string, AggregatedArticleReadStatus>();

			foreach (var series in allSeries)
			{
				var aggregatedStatus = this.aggregator.GetStatus(series);
				this.readStatusesBySeriesCode[series.Code] = aggregatedStatus;
			}

			foreach (var set in this.recentArticleSets)
			{
				var aggregatedStatus = this.aggregator.GetStatus(set);
				this.readStatusesBySetCode[set.Code] = aggregatedStatus;
			}

			// promotion
			var activePromotions = await this.engine.DataStore.Promotions.GetPromotionsAsync();
			var activePromotion = await MobilePromotionUtilities.GetTopMatchingReadyPromotionAsync(activePromotions, this.Session, SatoriReaderApplication.Current.Environment.Platform);
			this.Promotion = activePromotion;

			// series tile layout
			this.SeriesTileLayoutHelper = new ArticleSeriesTileLayoutHelper(allSeries, this.groupBy);
		}

		public RecentlyAddedViewModel GetRecentlyAddedViewModel()
		{
			// Hands over the same recent-set list and per-set status dictionary that
			// InitializeAsync built.
			return new RecentlyAddedViewModel(this.engine, this.recentArticleSets, this.readStatusesBySetCode);
		}

		// public methods
		public AggregatedArticleReadStatus GetReadStatusOrBlank(ArticleSeries series)
		{
			// Asks the aggregator again instead of reading the per-series dictionary filled during
			// InitializeAsync.
			return this.aggregator.GetStatus(series);
		}
	}
}
