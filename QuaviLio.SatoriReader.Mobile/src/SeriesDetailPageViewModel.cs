/*
 * Backs the series detail page. It loads one series with its article sets, the favorite flag, the
 * user's read statuses and bookmarks, and precomputes a sort score for every set under five
 * ordering criteria. InitializeAsync fills the status and bookmark lookups before
 * CalculateSortScores, which reads them. GetSortScore needs InitializeAsync to have run, because
 * it indexes sortScores directly. The read-state and bookmark queries instead treat a missing
 * lookup as unread or not bookmarked.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Engine;

namespace QuaviLio.SatoriReader.Mobile
{
	public class SeriesDetailPageViewModel : WebViewPageViewModel
	{
		private SatoriReaderEngine engine;
		private string seriesCode;

		// Dictionary of:
		// key: Order criteria (one of Date, Unread, Bookmarked, AverageUserDifficultyRatingAscending, or AverageUserDifficultyRatingDescending)
		// value: Dictionary:
		//				key: Set Code
		//				value: Score, default is a large number to avoid nulls and just put those sets at the bottom
		private Dictionary<string, Dictionary<string, double>> sortScores;
		private Dictionary<string, UserArticleStatus> statusesByInstanceCode;
		private Dictionary<string, UserArticleInstanceBookmark> bookmarksByInstanceCode;

		// public properties
		public string Title { get; set; }
		public string Description { get; set; }
		public ArticleSeries Series { get; set; }
		public List<ArticleSet> Sets { get; set; }
		public bool IsFavorite { get; set; }

		public SeriesDetailPageViewModel(string seriesCode, SatoriReaderEngine engine)
		{
			this.engine = engine;
			this.seriesCode = seriesCode;
		}

		public override async Task InitializeAsync()
		{
			await base.InitializeAsync();

			this.Session = this.engine.UserManager.CurrentUserSession;

			// series data
			this.Series = this.engine.ArticleHierarchy.GetArticleSeries(this.seriesCode);
			this.Sets = this.Series.ArticleSets;
			this.IsFavorite = await this.engine.DataStore.UserSettings.SeriesIsFavoritedAsync(this.engine.UserManager.CurrentUserSession.UserID, this.seriesCode);

			var statuses = await this.engine.DataStore.UserHistory.GetUserArticleStatusAsync(this.engine.UserManager.CurrentUserSession.UserID);
			// Statuses are grouped by ArticleCode and only the first of each group is kept, so
			// repeated codes do not make ToDictionary throw. Bookmarks are handled the same way
			// below.
			this.statusesByInstanceCode = statuses.GroupBy(i => i.ArticleCode).Select(g => g.First()).ToDictionary(s => s.ArticleCode);

			var bookmarks = await this.engine.DataStore.UserSettings.GetArticleInstanceBookmarksAsync(this.engine.UserManager.CurrentUserSession.UserID);
			this.bookmarksByInstanceCode = bookmarks.GroupBy(i => i.ArticleCode).Select(g => g.First()).ToDictionary(b => b.ArticleCode);

			// Must follow the two awaits above, because the unread and bookmark scores look up
			// codes in both dictionaries.
			this.CalculateSortScores();
		}

		// public methods
		public string GetArticleReadStateFriendlyName(string code)
		{
			var state = this.GetArticleReadState(code);

			switch (state)
			{
				// Unspecified and any unlisted state both show as "Unread".
				case ArticleReadState.Unspecified: return "Unread";
				case ArticleReadState.Started: return "Started";
				case ArticleReadState.Completed: return "Completed";
				default: return "Unread";
			}
    	}

		public double GetSortScore(string setCode, string category)
		{
			// The category must exactly match one of the five keys written in CalculateSortScores,
			// including case.
			if (this.sortScores.ContainsKey(category) && this.sortScores[category].ContainsKey(setCode))
			{
				return this.sortScores[category][setCode];
			}

			return 999999;
		}

		public bool ArticleIsBookmarked(string instanceCode)
		{
			// A null lookup, which is possible before InitializeAsync finishes, reads as not
			// bookmarked.
			if (this.bookmarksByInstanceCode == null || !this.bookmarksByInstanceCode.ContainsKey(instanceCode))
			{
				return false;
			}

			return true;
		}

		// private methods
		private ArticleReadState GetArticleReadState(string instanceCode)
		{
			if (this.statusesByInstanceCode == null || !this.statusesByInstanceCode.ContainsKey(instanceCode))
			{
				return ArticleReadState.Unspecified;
			}

			return this.statusesByInstanceCode[instanceCode].ReadState;
		}

		private void CalculateSortScores()
		{
			this.sortScores = new Dictionary<string, Dictionary<string, double>>();
			this.sortScores["Date"] = this.CalculateDateScores();
			this.sortScores["Unread"] = this.CalculateUnreadScores();
			this.sortScores["Bookmarked"] = this.CalculateBookmarkedScores();
			this.sortScores["AverageUserDifficultyRatingAscending"] = this.CalculateAverageUserDifficultyScore(true);
			this.sortScores["AverageUserDifficultyRatingDescending"] = this.CalculateAverageUserDifficultyScore(false);
		}
		
		private Dictionary<string, double> CalculateDateScores()
		{
			var scores = new Dictionary<string, double>();

			foreach (var set in this.Sets)
			{
				// Date ordering uses the set's Order value directly, so a set with Order 4 scores
				// 4.0.
				scores[set.Code] = (double)set.Order;
			}

			return scores;
		}

		private Dictionary<string, double> CalculateUnreadScores()
		{
			var scores = new Dictionary<string, double>();

			foreach (var set in this.Sets)
			{
				double score = 0;

				// An instance counts as unread if it has no stored status or its state is
				// Unspecified, so a Started instance counts as read here. Example: three instances
				// with one Completed give 2 unread of 3, which scores 1. All unread scores 0 and
				// none unread scores 2. An empty set scores 0 because 0 equals 0.
				int unreadItemCount = set.Instances.Where(i => !this.statusesByInstanceCode.ContainsKey(i.Code) || this.statusesByInstanceCode[i.Code].ReadState == ArticleReadState.Unspecified).Count();
				int totalItemCount = set.Instances.Count;

				if (unreadItemCount == totalItemCount)
				{
					score = 0;
				}
				else if (unreadItemCount < totalItemCount && unreadItemCount > 0)
				{
					score = 1;
				}
				else
				{
					score = 2;
				}

				scores[set.Code] = score;
			}

			return scores;
		}

		private Dictionary<string, double> CalculateBookmarkedScores()
		{
			var scores = new Dictionary<string, double>();

			foreach (var set in this.Sets)
			{
				double score = 0;

				// Uses the same bands as the unread scores: every instance bookmarked scores 0,
				// some bookmarked scores 1, and none scores 2. A set with no instances scores 0.
				int bookmarkedItemCount = set.Instances.Where(i => this.bookmarksByInstanceCode.ContainsKey(i.Code)).Count();
				int totalItemCount = set.Instances.Count;

				if (bookmarkedItemCount == totalItemCount)
				{
					score = 0;
				}
				else if (bookmarkedItemCount < totalItemCount && bookmarkedItemCount > 0)
				{
					score = 1;
				}
				else
				{
					score = 2;
				}

				scores[set.Code] = score;
			}

			return scores;
		}

		private Dictionary<string, double> CalculateAverageUserDifficultyScore(bool ascending)
		{
			const double defaultValue = 3;
			var scores = new Dictionary<string, double>();

			foreach (var set in this.Sets)
			{
				var score = 0.0;

				// if there are no instances at all, or the first instance is missing metrics, we use the default value;
				// otherwise we take the lowest (ascending) or highest (descending) rating among the instances that have one
				if (set.Instances == null || set.Instances.Count == 0 || set.Instances.First().Metrics == null)
				{
					score = defaultValue;
				}
				else
				{
					var instancesWithRating = set.Instances.Where(i => i.Metrics != null && i.Metrics.AverageUserDifficultyRating != null);
					if (instancesWithRating.Count() == 0)
					{
						score = defaultValue;
					}
					else
					{
						// Example: ratings of 2.5, none and 4.0 give 2.5 ascending and 4.0
						// descending, and the unrated instance is skipped.
						score = ascending ? instancesWithRating.Min(i => i.Metrics.AverageUserDifficultyRating.Value) : instancesWithRating.Max(i => i.Metrics.AverageUserDifficultyRating.Value);
					}
				}

				scores[set.Code] = score;
			}

			return scores;
		}
	}
}
