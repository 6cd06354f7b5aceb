/*
 * Exercises the review-card filters of StudylistUtilities against an in-memory card list. The
 * provider built here answers counts and pages by applying the same thirteen bounds the utilities
 * pass to the data store, and reads the user's thresholds from a dictionary, so each test sets the
 * streak thresholds and the active-intensive target, adds cards and checks which land in each
 * stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaviLio.Meltetec.Common;
using Xunit;

namespace QuaviLio.Tests.Common
{
    public class StudylistUtilitiesTests
    {
        /// <summary>
        /// xUnit makes a new class instance per test, so these collections start empty in each
        /// test.
        /// </summary>
        private readonly List<UserReviewCardCombined> cards = new List<UserReviewCardCombined>();
        private readonly Dictionary<string, string> preferences = new Dictionary<string, string>();

        /// <summary>
        /// Defaults give a card due tomorrow with quality 4, last updated 30 days ago.
        /// </summary>
        private void AddCard(string id, int consecutive, int correct, int incorrect, double dueInDays = 1, int q = 4, double updatedDaysAgo = 30)
        {
            this.cards.Add(new UserReviewCardCombined
            {
                CardID = id, ConsecutiveCorrect = consecutive, TotalCorrect = correct, TotalIncorrect = incorrect, Q = q,
                NextDueDate = DateTimeOffset.UtcNow.AddDays(dueInDays), WhenUpdated = DateTimeOffset.UtcNow.AddDays(-updatedDaysAgo)
            });
        }

        // The provider answers from the card list by the bounds the filter passes, as the data store does.
        private StudylistUtilities CreateStudylist(int maintenance, int learned, int activeIntensiveTarget)
        {
            this.preferences[Constants.Preferences.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD] = maintenance.ToString();
            this.preferences[Constants.Preferences.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD] = learned.ToString();
            this.preferences[Constants.Preferences.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS] = activeIntensiveTarget.ToString();

            // Every bound is inclusive at both ends; answered keeps only cards with at least one
            // correct or incorrect result.
            Func<DateTimeOffset, DateTimeOffset, DateTimeOffset, DateTimeOffset, int, int, int, int, int, int, int, int, bool, List<UserReviewCardCombined>> match =
                (dueMin, dueMax, seenMin, seenMax, qMin, qMax, ccMin, ccMax, tcMin, tcMax, tiMin, tiMax, answered) => this.cards.Where(c =>
                    c.NextDueDate >= dueMin && c.NextDueDate <= dueMax && c.WhenUpdated >= seenMin && c.WhenUpdated <= seenMax
                    && c.Q >= qMin && c.Q <= qMax && c.ConsecutiveCorrect >= ccMin && c.ConsecutiveCorrect <= ccMax
                    && c.TotalCorrect >= tcMin && c.TotalCorrect <= tcMax && c.TotalIncorrect >= tiMin && c.TotalIncorrect <= tiMax
                    && (!answered || c.TotalCorrect + c.TotalIncorrect > 0)).ToList();

            var provider = new StudylistUtilitiesDataProvider(
                (user, a, b, c, d, e, f, g, h, i, j, k, l, m) => Task.FromResult(match(a, b, c, d, e, f, g, h, i, j, k, l, m).Count),
                (user, a, b, c, d, e, f, g, h, i, j, k, l, m, sort, skip, take) => Task.FromResult(match(a, b, c, d, e, f, g, h, i, j, k, l, m).Skip(skip).Take(take).ToList()),
                (user, name, defaultValue) => Task.FromResult(this.preferences.TryGetValue(name, out string value) ? value : defaultValue));
            return new StudylistUtilities(new UserSession { UserID = "u1" }, provider);
        }

        [Fact]
        public async Task StagesSplitCardsByTheUsersStreakThresholds()
        {
            AddCard("pending", 0, 0, 0);
            AddCard("missed", 0, 0, 2);
            AddCard("streak1", 1, 1, 0);
            AddCard("streak2", 2, 2, 1);
            AddCard("streak3", 3, 3, 0);
            AddCard("streak4", 4, 4, 0);
            // With maintenance 2 and learned 4: pending has never been answered; missed and
            // streak1 stay below 2 and are active intensive; streak2 and streak3 are active
            // maintenance; streak4 reaches 4 and is learned, which active leaves out.
            StudylistUtilities studylist = CreateStudylist(maintenance: 2, learned: 4, activeIntensiveTarget: 10);

            Assert.Equal(1, await studylist.GetUserReviewCardCount(StudylistUtilities.FILTER_PENDING));
            Assert.Equal(4, await studylist.GetUserReviewCardCount(StudylistUtilities.FILTER_ACTIVE));
            Assert.Equal(2, await studylist.GetUserReviewCardCount(StudylistUtilities.FILTER_ACTIVE_INTENSIVE));
            Assert.Equal(2, await studylist.GetUserReviewCardCount(StudylistUtilities.FILTER_ACTIVE_MAINTENANCE));
            Assert.Equal(new[] { "streak4" }, (await studylist.GetUserReviewCards("LEARNED", UserReviewCardSortOrder.None, 0, 20)).Select(c => c.CardID));
            // An unknown filter name raises a plain Exception; ThrowsAsync does not accept
            // subclasses.
            await Assert.ThrowsAsync<Exception>(() => studylist.GetUserReviewCardCount("someday"));
        }

        [Fact]
        public async Task DueAndRecentHardLeaveOutLearnedAndOldCards()
        {
            AddCard("due", 1, 1, 0, dueInDays: -1);
            AddCard("notYetDue", 1, 1, 0, dueInDays: 1);
            AddCard("learnedDue", 8, 8, 0, dueInDays: -1);
            AddCard("pendingDue", 0, 0, 0, dueInDays: -1);
            AddCard("hardRecent", 1, 2, 1, q: 3, updatedDaysAgo: 2);
            AddCard("hardOld", 1, 2, 1, q: 3, updatedDaysAgo: 10);
            AddCard("easyRecent", 1, 2, 0, q: 5, updatedDaysAgo: 2);
            StudylistUtilities studylist = CreateStudylist(maintenance: 3, learned: 8, activeIntensiveTarget: 10);

            // Only due qualifies: notYetDue is due tomorrow, learnedDue has reached the learned
            // threshold of 8 and pendingDue has never been answered.
            Assert.Equal(new[] { "due" }, (await studylist.GetUserReviewCards(StudylistUtilities.FILTER_DUE, UserReviewCardSortOrder.None, 0, 20)).Select(c => c.CardID));
            // Quality 3 counts as hard and 5 does not; an update two days ago falls inside the
            // recent window and one ten days ago outside it.
            Assert.Equal(new[] { "hardRecent" }, (await studylist.GetUserReviewCards(StudylistUtilities.FILTER_RECENT_HARD, UserReviewCardSortOrder.None, 0, 20)).Select(c => c.CardID));
        }

        [Fact]
        public async Task BatchPutsDueFirstThenOnlyAsManyPendingAsTheIntensiveBudgetAllows()
        {
            AddCard("due1", 1, 1, 0, dueInDays: -1);
            AddCard("due2", 0, 0, 1, dueInDays: -1);
            for (int i = 0; i < 5; i++)
            {
                AddCard("pending" + i, 0, 0, 0);
            }
            StudylistUtilities studylist = CreateStudylist(maintenance: 3, learned: 8, activeIntensiveTarget: 4);

            // Target 4 less 2 active-intensive cards leaves room for 2 new cards.
            Assert.Equal(2, await studylist.GetUserReviewCardCount(StudylistUtilities.FILTER_PENDING_AUTO_IMPORTABLE));
            // due1 and due2 are answered with streaks below 3, so they are the two
            // active-intensive cards; the batch lists due cards first, then the two of five
            // pending cards the budget admits.
            List<UserReviewCardCombined> batch = await studylist.GetUserReviewCards(StudylistUtilities.FILTER_DUE_AND_PENDING_AUTO_IMPORTABLE, UserReviewCardSortOrder.Random, 0, 10);
            Assert.Equal(new[] { "due1", "due2", "pending0", "pending1" }, batch.Select(c => c.CardID));

            // Due cards that fill the batch leave no room for new ones.
            Assert.Equal(new[] { "due1" }, (await studylist.GetUserReviewCards(StudylistUtilities.FILTER_DUE_AND_PENDING_AUTO_IMPORTABLE, UserReviewCardSortOrder.Random, 0, 1)).Select(c => c.CardID));
        }

        [Fact]
        public async Task BudgetIsZeroOnceActiveIntensiveIsOverItsTarget()
        {
            AddCard("pending", 0, 0, 0);
            AddCard("missed1", 0, 0, 1);
            AddCard("missed2", 0, 0, 1);
            StudylistUtilities studylist = CreateStudylist(maintenance: 3, learned: 8, activeIntensiveTarget: 1);

            // Two active-intensive cards against a target of 1 would leave -1; the count stays at
            // 0 instead of going negative.
            Assert.Equal(0, await studylist.GetUserReviewCardCount(StudylistUtilities.FILTER_PENDING_AUTO_IMPORTABLE));
        }
    }
}
