/*
 * Gathers review-card counts and three study thresholds for a web-view review page. After base
 * initialization, InitializeAsync reads the threshold preferences as strings and parses them to
 * integers. It then builds StudylistUtilities over delegates into the data store and starts seven
 * count queries, one per category name. The count properties are assigned only as each of those
 * tasks is awaited, and the thresholds are assigned last.
 */
using System;
using System.Threading.Tasks;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore;
using Newtonsoft.Json;

namespace QuaviLio.SatoriReader.Mobile
{
    public class ReviewPageViewModel : WebViewPageViewModel
    {
        /// <summary>
        /// Used only in InitializeAsync to reach user settings and review-card queries.
        /// </summary>
        private SatoriReaderEngine engine;

        //We don't need to store all cards, just the counts should be OK
        public int NumberOfItemsPending { get; set; }
        public int NumberOfItemsActiveIntensive { get; set; }
        public int NumberOfItemsActiveMaintenance { get; set; }
        public int NumberOfItemsLearned { get; set; }
        public int NumberOfItemsDue { get; set; }
        public int NumberOfItemsRecentlyMarkedHard { get; set; }
        public int NumberOfItemsAvailableFromPending { get; set; }
        /// <summary>
        /// These three values come from the user's preferences after integer parsing, and they stay
        /// 0 until InitializeAsync completes.
        /// </summary>
        public int ActiveIntensiveTargetNumberOfCards { get; set; }
        public int MaintenanceConsecutiveCorrectThreshold { get; set; }
        public int LearnedConsecutiveCorrectThreshold { get; set; }


        public ReviewPageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;
        }

        public override async Task InitializeAsync()
        {
            // Runs first because the code below reads this.Session, which is inherited from the
            // base.
            await base.InitializeAsync();
            var maintenanceThreshold = await this.engine.DataStore.UserSettings.GetUserPreferenceAsync(this.Session.UserID, Constants.Preferences.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD, Constants.Defaults.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD.ToString());
            var learnedThreshold = await this.engine.DataStore.UserSettings.GetUserPreferenceAsync(this.Session.UserID, Constants.Preferences.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD, Constants.Defaults.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD.ToString());
            var activeIntensiveTargetNumberOfCards = await this.engine.DataStore.UserSettings.GetUserPreferenceAsync(this.Session.UserID, Constants.Preferences.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS, Constants.Defaults.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS.ToString());
            // Int32.Parse uses the current culture and throws FormatException on a non-integer
            // value such as "3.5". Parsing happens before any count query starts, so a bad
            // preference stops initialization early.
            var maintenanceConsecutiveCorrectThreshold = Int32.Parse(maintenanceThreshold);
            var learnedConsecutiveCorrectThreshold = Int32.Parse(learnedThreshold);
            var activeIntensiveTargetNumber = Int32.Parse(activeIntensiveTargetNumberOfCards);

            // Method groups are passed as delegates, so no data is fetched here.
            // StudylistUtilities calls into the store when counts are requested.
            var StudylistDataProvider = new StudylistUtilitiesDataProvider(this.engine.DataStore.UserReviewCards.GetUserReviewCardCountAsync,
                                                                           this.engine.DataStore.UserReviewCards.GetUserReviewCardsAsync,
                                                                           this.engine.DataStore.UserSettings.GetUserPreferenceAsync);

            var studylistUtilities = new StudylistUtilities(this.Session, StudylistDataProvider);
            // Each call returns a task that is not awaited yet, so the seven queries can overlap.
            // The sequential awaits below only fix the order in which results are collected.
            var pendingCardTask = studylistUtilities.GetUserReviewCardCount("pending");
            var pendingAutoImportableCardTask = studylistUtilities.GetUserReviewCardCount("pending-auto-importable");
            var activeIntensiveCardTask = studylistUtilities.GetUserReviewCardCount("active-intensive");
            var activeMaintenanceCardTask = studylistUtilities.GetUserReviewCardCount("active-maintenance");
            var learnedCardTask = studylistUtilities.GetUserReviewCardCount("learned");
            var dueCardTask = studylistUtilities.GetUserReviewCardCount("due");
            var recentHardCardTask = studylistUtilities.GetUserReviewCardCount("recent-hard");

            // If a count task faults, its exception surfaces at its await. Properties assigned
            // after that point, including the three thresholds, keep their previous values.
            this.NumberOfItemsPending = await pendingCardTask;
            this.NumberOfItemsAvailableFromPending = await pendingAutoImportableCardTask;
            this.NumberOfItemsActiveIntensive = await activeIntensiveCardTask;
            this.NumberOfItemsActiveMaintenance = await activeMaintenanceCardTask;
            this.NumberOfItemsLearned = await learnedCardTask;
            this.NumberOfItemsDue = await dueCardTask;
            this.NumberOfItemsRecentlyMarkedHard = await recentHardCardTask;
            this.MaintenanceConsecutiveCorrectThreshold = maintenanceConsecutiveCorrectThreshold;
            this.LearnedConsecutiveCorrectThreshold = learnedConsecutiveCorrectThreshold;
            this.ActiveIntensiveTargetNumberOfCards = activeIntensiveTargetNumber;
        }
    }
}
