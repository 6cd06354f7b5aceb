/*
 * Turns named study-list filters into bounds on due date, last-encountered time, Q and answer
 * counters, then asks a data provider for card counts or card pages for the session's user. Each
 * preset starts from the widest ranges and narrows some of them. The consecutive-correct bands
 * depend on two thresholds that are read from the user's preferences once per instance, along with
 * an active-intensive target. Two special filter names skip the presets and work out how many
 * cards with no answers may be added so the active-intensive band grows toward that target. Every
 * public path loads the preferences before it builds a preset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Keeps one session and one data provider for its lifetime. Preference values are cached in
    /// fields after the first load, so this instance does not see later changes to them.
    /// </summary>
    public class StudylistUtilities
    {
        private UserSession session;
        private StudylistUtilitiesDataProvider dataProvider;
        /// <summary>
        /// Consecutive-correct count at which an answered card leaves the active-intensive band. It
        /// stays zero until InitializeUserPreferencesAsync runs.
        /// </summary>
        private int maintenanceConsecutiveCorrectThreshold;
        /// <summary>
        /// Consecutive-correct count at which a card counts as learned. The active, due and
        /// recent-hard presets stop one below it.
        /// </summary>
        private int learnedConsecutiveCorrectThreshold;
        /// <summary>
        /// Target size of the active-intensive band, which limits how many pending cards may be
        /// pulled in.
        /// </summary>
        private int activeIntensiveTarget;
        /// <summary>
        /// Becomes true only after all three preferences parse, so a parse failure leaves it false
        /// and the next call tries again.
        /// </summary>
        private bool userPreferencesInitialized;

        /// <summary>
        /// Width in days of the recent-hard window. It is a mutable static, so a change applies to
        /// every instance.
        /// </summary>
        public static int RECENT_DAYS_CUTOFF = 7;

        public StudylistUtilities(UserSession session, StudylistUtilitiesDataProvider dataProvider)
        {
            this.session = session;
            this.dataProvider = dataProvider;
        }
        
        /// <summary>
        /// Names are matched after ToLowerInvariant, so each constant has to stay lower case to
        /// ever match.
        /// </summary>
        public const string FILTER_PENDING = "pending";
        public const string FILTER_ACTIVE = "active";
        public const string FILTER_ACTIVE_INTENSIVE = "active-intensive";
        public const string FILTER_ACTIVE_MAINTENANCE = "active-maintenance";
        public const string FILTER_LEARNED = "learned";
        public const string FILTER_DUE = "due";
        public const string FILTER_RECENT_HARD = "recent-hard";
        public const string FILTER_PENDING_AUTO_IMPORTABLE = "pending-auto-importable";
        public const string FILTER_DUE_AND_PENDING_AUTO_IMPORTABLE = "due-and-pending-auto-importable";

        /// <summary>
        /// The count method checks only the first of these and the list method only the second.
        /// Passing either to the other method reaches the preset switch, which throws.
        /// </summary>
        private const string SPECIAL_FILTER_PENDING_AUTO_IMPORTABLE = FILTER_PENDING_AUTO_IMPORTABLE;
        private const string SPECIAL_FILTER_DUE_AND_PENDING_AUTO_IMPORTABLE = FILTER_DUE_AND_PENDING_AUTO_IMPORTABLE;

        /// <summary>
        /// Inclusive lower and upper bounds, passed one by one to the data provider.
        /// </summary>
        private class StudylistPresetFilterSettings
        {
            public DateTimeOffset DueDateGreaterThanOrEqualTo { get; set; }
            public DateTimeOffset DueDateLessThanOrEqualTo { get; set; }

            public DateTimeOffset LastEncounteredGreaterThanOrEqualTo { get; set; }
            public DateTimeOffset LastEncounteredLessThanOrEqualTo { get; set; }

            public int QGreaterThanOrEqualTo { get; set; }
            public int QLessThanOrEqualTo { get; set; }

            public int ConsecutiveCorrectGreaterThanOrEqualTo { get; set; }
            public int ConsecutiveCorrectLessThanOrEqualTo { get; set; }

            public int TotalCorrectGreaterThanOrEqualTo { get; set; }
            public int TotalCorrectLessThanOrEqualTo { get; set; }

            public int TotalIncorrectGreaterThanOrEqualTo { get; set; }
            public int TotalIncorrectLessThanOrEqualTo { get; set; }

            /// <summary>
            /// When true, the provider is asked to keep only cards with at least one response.
            /// </summary>
            public bool LimitToCardsWithAtLeastOneResponse { get; set; }

            public StudylistPresetFilterSettings()
            {

            }
        }

        /// <summary>
        /// Builds the bounds for one preset name or throws if the name is unknown. The name is
        /// lower-cased but not trimmed, so leading or trailing spaces make it unrecognized.
        /// </summary>
        private StudylistPresetFilterSettings GetPresetFilterSettings(string presetName, int maintenanceConsecutiveCorrectThreshold, int learnedConsecutiveCorrectThreshold)
        {
            StudylistPresetFilterSettings presetFilterSettings = new StudylistPresetFilterSettings();

            // Starting from the widest ranges lets each case narrow only its own fields.
            presetFilterSettings.DueDateGreaterThanOrEqualTo = DateTimeOffset.MinValue;
            presetFilterSettings.DueDateLessThanOrEqualTo = DateTimeOffset.MaxValue;

            presetFilterSettings.LastEncounteredGreaterThanOrEqualTo = DateTimeOffset.MinValue;
            presetFilterSettings.LastEncounteredLessThanOrEqualTo = DateTimeOffset.MaxValue;

            presetFilterSettings.QGreaterThanOrEqualTo = 0;
            presetFilterSettings.QLessThanOrEqualTo = 5;

            presetFilterSettings.ConsecutiveCorrectGreaterThanOrEqualTo = 0;
            presetFilterSettings.ConsecutiveCorrectLessThanOrEqualTo = int.MaxValue;

            presetFilterSettings.TotalCorrectGreaterThanOrEqualTo = 0;
            presetFilterSettings.TotalCorrectLessThanOrEqualTo = int.MaxValue;

            presetFilterSettings.TotalIncorrectGreaterThanOrEqualTo = 0;
            presetFilterSettings.TotalIncorrectLessThanOrEqualTo = int.MaxValue;

            presetFilterSettings.LimitToCardsWithAtLeastOneResponse = false;

            switch (presetName.ToLowerInvariant())
            {
                // Pending means both totals are exactly zero: no correct and no incorrect answer
                // recorded.
                case FILTER_PENDING:
                    {
                        presetFilterSettings.TotalCorrectGreaterThanOrEqualTo = 0;
                        presetFilterSettings.TotalCorrectLessThanOrEqualTo = 0;

                        presetFilterSettings.TotalIncorrectGreaterThanOrEqualTo = 0;
                        presetFilterSettings.TotalIncorrectLessThanOrEqualTo = 0;

                        break;
                    }

                // With a learned threshold of 5, active covers consecutive-correct 0 to 4, which
                // is every answered card not yet learned.
                case FILTER_ACTIVE:
                    {
                        presetFilterSettings.LimitToCardsWithAtLeastOneResponse = true;

                        presetFilterSettings.ConsecutiveCorrectGreaterThanOrEqualTo = 0;
                        presetFilterSettings.ConsecutiveCorrectLessThanOrEqualTo = learnedConsecutiveCorrectThreshold - 1;

                        break;
                    }

                // With a maintenance threshold of 3, intensive covers 0 to 2.
                case FILTER_ACTIVE_INTENSIVE:
                    {
                        presetFilterSettings.LimitToCardsWithAtLeastOneResponse = true;

                        presetFilterSettings.ConsecutiveCorrectGreaterThanOrEqualTo = 0;
                        presetFilterSettings.ConsecutiveCorrectLessThanOrEqualTo = maintenanceConsecutiveCorrectThreshold - 1;

                        break;
                    }

                // With thresholds 3 and 5, maintenance covers 3 to 4. Intensive plus maintenance
                // therefore equals active whenever the maintenance threshold is not above the
                // learned one.
                case FILTER_ACTIVE_MAINTENANCE:
                    {
                        presetFilterSettings.LimitToCardsWithAtLeastOneResponse = true;

                        presetFilterSettings.ConsecutiveCorrectGreaterThanOrEqualTo = maintenanceConsecutiveCorrectThreshold;
                        presetFilterSettings.ConsecutiveCorrectLessThanOrEqualTo = learnedConsecutiveCorrectThreshold - 1;

                        break;
                    }

                case FILTER_LEARNED:
                    {
                        presetFilterSettings.LimitToCardsWithAtLeastOneResponse = true;

                        // Learned starts exactly at the threshold that active stops one below, so
                        // the two never overlap.
                        presetFilterSettings.ConsecutiveCorrectGreaterThanOrEqualTo = learnedConsecutiveCorrectThreshold;
                        presetFilterSettings.ConsecutiveCorrectLessThanOrEqualTo = int.MaxValue;

                        break;
                    }

                // Due is the active band further limited to due dates at or before the current UTC
                // time.
                case FILTER_DUE:
                    {
                        presetFilterSettings.LimitToCardsWithAtLeastOneResponse = true;

                        presetFilterSettings.ConsecutiveCorrectGreaterThanOrEqualTo = 0;
                        presetFilterSettings.ConsecutiveCorrectLessThanOrEqualTo = learnedConsecutiveCorrectThreshold - 1;

                        presetFilterSettings.DueDateGreaterThanOrEqualTo = DateTimeOffset.MinValue;
                        presetFilterSettings.DueDateLessThanOrEqualTo = DateTimeOffset.UtcNow;

                        break;
                    }

                // Cards last seen within the past RECENT_DAYS_CUTOFF days, with Q exactly 3 and
                // not yet learned. Unlike the other answered-card presets, this one leaves the
                // at-least-one-response flag false.
                case FILTER_RECENT_HARD:
                    {
                        presetFilterSettings.LastEncounteredGreaterThanOrEqualTo = DateTimeOffset.UtcNow.Subtract(TimeSpan.FromDays(RECENT_DAYS_CUTOFF));
                        presetFilterSettings.LastEncounteredLessThanOrEqualTo = DateTimeOffset.UtcNow;

                        presetFilterSettings.ConsecutiveCorrectGreaterThanOrEqualTo = 0;
                        presetFilterSettings.ConsecutiveCorrectLessThanOrEqualTo = learnedConsecutiveCorrectThreshold - 1;

                        presetFilterSettings.QGreaterThanOrEqualTo = 3;
                        presetFilterSettings.QLessThanOrEqualTo = 3;

                        break;
                    }

                default:
                    {
                        // Any other name ends up here, including both special filter names.
                        throw new Exception("Unrecognized filter.");
                    }
            }

            return presetFilterSettings;
        }

        /// <summary>
        /// For the pending-auto-importable name, the count is built from two other counts. Any
        /// other name goes through the presets and one provider count query. A null filter throws
        /// at Trim.
        /// </summary>
        public async Task<int> GetUserReviewCardCount(string filter)
        {
            int count;

            // This test trims as well as lower-cases, unlike the preset switch.
            if (filter.Trim().ToLowerInvariant() == SPECIAL_FILTER_PENDING_AUTO_IMPORTABLE)
            {
                count = await GetPendingAutoImportableCountAsync();
            }
            else
            {
                // This has to run before GetPresetFilterSettings reads the threshold fields.
                // Before loading they are zero, which would make the active upper bound -1.
                await InitializeUserPreferencesAsync();

                StudylistPresetFilterSettings filterSettings = GetPresetFilterSettings(filter, maintenanceConsecutiveCorrectThreshold, learnedConsecutiveCorrectThreshold);

                count = await dataProvider.GetUserReviewCardCountAsync(
                    session.UserID,
                    filterSettings.DueDateGreaterThanOrEqualTo,
                    filterSettings.DueDateLessThanOrEqualTo,
                    filterSettings.LastEncounteredGreaterThanOrEqualTo,
                    filterSettings.LastEncounteredLessThanOrEqualTo,
                    filterSettings.QGreaterThanOrEqualTo,
                    filterSettings.QLessThanOrEqualTo,
                    filterSettings.ConsecutiveCorrectGreaterThanOrEqualTo,
                    filterSettings.ConsecutiveCorrectLessThanOrEqualTo,
                    filterSettings.TotalCorrectGreaterThanOrEqualTo,
                    filterSettings.TotalCorrectLessThanOrEqualTo,
                    filterSettings.TotalIncorrectGreaterThanOrEqualTo,
                    filterSettings.TotalIncorrectLessThanOrEqualTo,
                    filterSettings.LimitToCardsWithAtLeastOneResponse
                );
            }

            return count;
        }

        public const int DEFAULT_NUMBER_OF_CARDS_PER_BATCH = 20;
		public const int MAX_NUMBER_OF_CARDS_PER_BATCH = 100;
        
		/// <summary>
		/// For the due-and-pending-auto-importable name, order and skip are ignored. The result
		/// holds due cards first, then pending ones, each fetched in random order and together
		/// capped by take.
		/// </summary>
		public async Task<List<UserReviewCardCombined>> GetUserReviewCards(string filter, UserReviewCardSortOrder order, int skip, int take)
		{
			List<UserReviewCardCombined> results;

            if (filter.Trim().ToLowerInvariant() == SPECIAL_FILTER_DUE_AND_PENDING_AUTO_IMPORTABLE)
            {
                results = await GetDueAndPendingAutoImportableStudylistAsync(take);
            }
            else
            {
                await InitializeUserPreferencesAsync();

                StudylistPresetFilterSettings filterSettings = GetPresetFilterSettings(filter, maintenanceConsecutiveCorrectThreshold, learnedConsecutiveCorrectThreshold);

                results = await dataProvider.GetUserReviewCardsAsync(
                    session.UserID,
                    filterSettings.DueDateGreaterThanOrEqualTo,
                    filterSettings.DueDateLessThanOrEqualTo,
                    filterSettings.LastEncounteredGreaterThanOrEqualTo,
                    filterSettings.LastEncounteredLessThanOrEqualTo,
                    filterSettings.QGreaterThanOrEqualTo,
                    filterSettings.QLessThanOrEqualTo,
                    filterSettings.ConsecutiveCorrectGreaterThanOrEqualTo,
                    filterSettings.ConsecutiveCorrectLessThanOrEqualTo,
                    filterSettings.TotalCorrectGreaterThanOrEqualTo,
                    filterSettings.TotalCorrectLessThanOrEqualTo,
                    filterSettings.TotalIncorrectGreaterThanOrEqualTo,
                    filterSettings.TotalIncorrectLessThanOrEqualTo,
                    filterSettings.LimitToCardsWithAtLeastOneResponse,
                    order,
                    skip,
                    take
                );
            }

			return results;
		}

        /// <summary>
        /// Room left in the active-intensive band, never negative. A target of 10 with 7 current
        /// cards gives 3; with 12 current cards it gives 0.
        /// </summary>
        private int GetAutoImportableBudget(int currentActiveIntensive, int targetActiveIntensive)
        {
            int budget = targetActiveIntensive - currentActiveIntensive;

            // Clamp lower bound to 0.
            if (budget < 0)
            {
                budget = 0;
            }

            return budget;
        }

        /// <summary>
        /// Fills up to take with due cards, then tops up with pending cards, asking for no more
        /// than the auto-importable count. For take 20 with 15 due cards and a count of 3, it asks
        /// for 3 pending cards and returns 18.
        /// </summary>
        private async Task<List<UserReviewCardCombined>> GetDueAndPendingAutoImportableStudylistAsync(int take)
        {
            await InitializeUserPreferencesAsync();

            // Calls back into GetUserReviewCards with a preset name, so this call goes through the
            // preset path, not the special one.
            var due = await GetUserReviewCards(
                FILTER_DUE,
                UserReviewCardSortOrder.Random,
                0,
                take
            );

            // A full page of due cards returns without the extra count queries.
            if (due.Count == take)
            {
                return due;
            }

            int remainingNeeded = take - due.Count;
            // Keeps the value at zero or above if the provider returns more than take cards.
            remainingNeeded = Math.Max(remainingNeeded, 0);

            int autoImportableBudget = await GetPendingAutoImportableCountAsync();
            autoImportableBudget = Math.Max(autoImportableBudget, 0);

            // The pending request is limited by both the space left on the page and the budget.
            int autoImportableToRequest = Math.Min(remainingNeeded, autoImportableBudget);

            // This request is still sent with a size of 0 when no space or budget remains.
            var pending = await GetUserReviewCards(
                FILTER_PENDING,
                UserReviewCardSortOrder.Random,
                0,
                autoImportableToRequest
            );

            var combined = new List<UserReviewCardCombined>();
            combined.AddRange(due);
            combined.AddRange(pending);

            return combined;
        }

        /// <summary>
        /// Number of pending cards that may join the list now: the smaller of the pending count and
        /// the room left under the active-intensive target. With a target of 10, 7 intensive cards
        /// and 2 pending cards, the room is 3 and the result is 2.
        /// </summary>
        private async Task<int> GetPendingAutoImportableCountAsync()
        {
            await InitializeUserPreferencesAsync();

            // Each count goes back through the public count method and makes its own provider
            // query.
            int currentActiveIntensive = await GetUserReviewCardCount(FILTER_ACTIVE_INTENSIVE);
            int pendingCount = await GetUserReviewCardCount(FILTER_PENDING);

            int budget = GetAutoImportableBudget(currentActiveIntensive, activeIntensiveTarget);
            return Math.Min(pendingCount, budget);
        }

        /// <summary>
        /// Loads the three preferences once per instance, passing each built-in default as a
        /// string. int.Parse throws on a value that is not a whole number.
        /// </summary>
        private async Task InitializeUserPreferencesAsync()
        {
            if (userPreferencesInitialized == false)
            {
                string maintenanceConsecutiveCorrectThresholdString = await dataProvider.GetUserPreferenceAsync(session.UserID, Constants.Preferences.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD, Constants.Defaults.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD.ToString());
                string learnedConsecutiveCorrectThresholdString = await dataProvider.GetUserPreferenceAsync(session.UserID, Constants.Preferences.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD, Constants.Defaults.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD.ToString());
                string activeIntensiveTargetString = await dataProvider.GetUserPreferenceAsync(session.UserID, Constants.Preferences.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS, Constants.Defaults.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS.ToString());

                this.maintenanceConsecutiveCorrectThreshold = int.Parse(maintenanceConsecutiveCorrectThresholdString);
                this.learnedConsecutiveCorrectThreshold = int.Parse(learnedConsecutiveCorrectThresholdString);
                this.activeIntensiveTarget = int.Parse(activeIntensiveTargetString);

                // Set last, so it is true only when all three fields hold parsed values.
                this.userPreferencesInitialized = true;
            }
        }
    }
}
