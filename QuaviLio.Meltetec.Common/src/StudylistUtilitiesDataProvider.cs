/*
 * Bundles three caller-supplied async data-access functions into one object, so code holding it
 * can query review cards and user preferences without knowing how they are stored.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaviLio.Meltetec.Common
{
	public class StudylistUtilitiesDataProvider
	{
		/// <summary>
		/// Parameters come in GreaterThanOrEqualTo and LessThanOrEqualTo pairs for each card field;
		/// how they are applied is up to the supplied function.
		/// </summary>
		public delegate Task<int> GetUserReviewCardCountDelegate(string userID, DateTimeOffset dueDateGreaterThanOrEqualTo, DateTimeOffset dueDateLessThanOrEqualTo, DateTimeOffset lastEncounteredGreaterThanOrEqualTo, DateTimeOffset lastEncounteredLessThanOrEqualTo, int qGreaterThanOrEqualTo, int qLessThanOrEqualTo, int consecutiveCorrectGreaterThanOrEqualTo, int consecutiveCorrectLessThanOrEqualTo, int totalCorrectGreaterThanOrEqualTo, int totalCorrectLessThanOrEqualTo, int totalIncorrectGreaterThanOrEqualTo, int totalIncorrectLessThanOrEqualTo, bool totalResponsesGreaterThanZero);
		/// <summary>
		/// Takes the same filter pairs as the count delegate, plus a sort order and skip/take for
		/// paging, so a count and a page can be requested with matching filters.
		/// </summary>
		public delegate Task<List<UserReviewCardCombined>> GetUserReviewCardsDelegate(string userID, DateTimeOffset dueDateGreaterThanOrEqualTo, DateTimeOffset dueDateLessThanOrEqualTo, DateTimeOffset lastEncounteredGreaterThanOrEqualTo, DateTimeOffset lastEncounteredLessThanOrEqualTo, int qGreaterThanOrEqualTo, int qLessThanOrEqualTo, int consecutiveCorrectGreaterThanOrEqualTo, int consecutiveCorrectLessThanOrEqualTo, int totalCorrectGreaterThanOrEqualTo, int totalCorrectLessThanOrEqualTo, int totalIncorrectGreaterThanOrEqualTo, int totalIncorrectLessThanOrEqualTo, bool limitToCardsWithAtLeastOneResponse, UserReviewCardSortOrder sort, int skip, int take);
		/// <summary>
		/// The default value is handed to the implementation, which decides when to return it.
		/// </summary>
		public delegate Task<string> GetUserPreferenceDelegate(string userID, string preferenceName, string defaultValue);

		/// <summary>
		/// With private setters, these delegates stay fixed once the constructor has run.
		/// </summary>
		public GetUserReviewCardCountDelegate GetUserReviewCardCountAsync { get; private set; }
		public GetUserReviewCardsDelegate GetUserReviewCardsAsync { get; private set; }
		public GetUserPreferenceDelegate GetUserPreferenceAsync { get; private set; }

		/// <summary>
		/// No null checks are made here; a null delegate is stored as given and throws a
		/// NullReferenceException only when invoked.
		/// </summary>
		public StudylistUtilitiesDataProvider(GetUserReviewCardCountDelegate getUserReviewCardCountAsync, GetUserReviewCardsDelegate getUserReviewCardsAsync, GetUserPreferenceDelegate getUserPreferenceAsync)
		{
			this.GetUserReviewCardCountAsync = getUserReviewCardCountAsync;
			this.GetUserReviewCardsAsync = getUserReviewCardsAsync;
			this.GetUserPreferenceAsync = getUserPreferenceAsync;
		}		
	}
}
