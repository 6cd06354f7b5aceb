using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Tests.Mobile;
using QuaviLio.Tests.Server;
using Xunit;
using P = QuaviLio.SatoriReader.Mobile.PageParameters;

namespace QuaviLio.Tests.Jobs
{
    /// <summary>
    /// The study jobs: cards added from an article, the Review page's stacks, browsing and deleting
    /// cards, spaced-repetition review and the cards reaching the user's other device.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class StudyTests
    {
        /// <summary>
        /// The second device logs in with this and the session's address. The login is asserted to
        /// succeed, so it must match the password the account was created with.
        /// </summary>
        static readonly string PASSWORD = "kasa-to-ame";
        /// <summary>
        /// Used for every round trip of card data between the two devices.
        /// </summary>
        static readonly SyncManagerSyncOptions USER_DATA_SYNC = new SyncManagerSyncOptions { ForceUserDataSync = true, PreferFastSync = true };
        /// <summary>
        /// Also forces the article hierarchy. The second device runs it once, before any card is
        /// added.
        /// </summary>
        static readonly SyncManagerSyncOptions HIERARCHY_SYNC = new SyncManagerSyncOptions { ForceUserDataSync = true, ForceArticleHierarchySync = true };

        /// <summary>
        /// xUnit injects the collection's single instance into the constructor, so every test in
        /// the collection talks to the same server.
        /// </summary>
        readonly StandInServerFixture server;

        public StudyTests(StandInServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public async Task ACardAddedFromAnArticleKeepsItsSentenceAndAudioAndIsAmongTheArticlesReferences()
        {
            await this.StartSyncedUserAsync();

            await AddCardAsync("kasa", "傘", "s2");

            // The default directions make one card each way, each with the sentence it came from.
            var cards = await ListAsync("pending?skip=0&take=20");
            // The types are sorted so the check does not depend on the order of the list; ordinal
            // order puts "EJ" first.
            Assert.Equal(new[] { "EJ", "JE" }, cards.Select(c => (string)c.cardType).OrderBy(t => t));
            foreach (var card in cards)
            {
                var context = Assert.Single(card.contexts);
                Assert.Equal(("hibi-1-a", "s2"), ((string)context.articleCode, (string)context.sentenceId));
                Assert.Contains("傘", (string)context.expression);
                // Both audio flags hold because the user was synced with everything downloaded.
                Assert.True((bool)context.audio.isAccessibleForUser && (bool)context.audio.isAvailableLocally);
            }
            // The sense id is kasa-1 because AddCardAsync builds it as the entry id plus "-1".
            Assert.Equal("[{\"entryId\":\"kasa\",\"senseId\":\"kasa-1\",\"sentenceIds\":[\"s2\"]}]", (string)(await CatalogueTests.ApiAsync("get", "articles/hibi-1-a/existing-studylist-item-references")).result);

            // A one-way directions preference makes only the card of that direction.
            foreach (var (directions, entryID, cardType) in new[] { ("JapaneseToEnglishOnly", "ame", "JE"), ("EnglishToJapaneseOnly", "asa", "EJ") })
            {
                // The preference is set before each add, so the second iteration replaces the
                // first.
                Assert.True((bool)(await CatalogueTests.ApiAsync("put", "preferences/user-review-card-creation-directions/" + directions)).success);
                await AddCardAsync(entryID, entryID, "s1");
                // Earlier cards are still pending, so the list is narrowed to this sense. Single
                // then proves that only one direction was created.
                Assert.Equal(cardType, (string)Assert.Single(await ListAsync("pending?skip=0&take=20"), c => (string)c.senseId == entryID + "-1").cardType);
            }
        }

        [Fact]
        public async Task TheReviewPageCountsEachStackAsTheFiltersDefineThem()
        {
            var application = await this.StartSyncedUserAsync();
            await AddCardAsync("kasa", "傘", "s2");
            await AddCardAsync("ame", "雨", "s1");
            // Each word makes two cards, so this list holds kasa's EJ and JE cards.
            var kasa = (await ListAsync("pending?skip=0&take=20")).Where(c => (string)c.senseId == "kasa-1").Select(c => (string)c.cardId).ToList();
            // Answering moves both kasa cards out of pending, which leaves the two ame cards
            // pending. Of the two answers, only the q=1 card is due again at once.
            await AnswerAsync(kasa[0], 1);
            await AnswerAsync(kasa[1], 3);

            var html = await CatalogueTests.RenderAsync(application, PageIdentifier.Review);

            // Stack shown on the page, the filter it counts, the count.
            var stacks = new (string, string, int)[]
            {
                ("stack-count pending-count", "pending", 2),
                ("stack-breakdown-value active-intensive-count", "active-intensive", 2),
                ("stack-breakdown-value active-maintenance-count", "active-maintenance", 0),
                ("stack-count learned-count", "learned", 0),
                ("stack-breakdown-value today sub-property due-count", "due", 1),
                ("stack-breakdown-value today sub-property pending-auto-importable-count", "pending-auto-importable", 2),
            };
            foreach (var (shownAs, filter, count) in stacks)
            {
                // Groups[1] is empty when the class is not found, so a missing stack fails the
                // comparison rather than throwing.
                Assert.Equal(count.ToString(), Regex.Match(html, "class=\"" + shownAs + "\">(\\d+)<").Groups[1].Value);
                // The API count for the same filter must agree with the number rendered on the
                // page.
                Assert.Equal(count, (int)(await CatalogueTests.ApiAsync("get", "studylist/" + filter + "/count")).result);
            }
            Assert.Contains(">Review cards you recently marked &quot;hard&quot;</a> (1 item)", html);
            Assert.Equal(1, (int)(await CatalogueTests.ApiAsync("get", "studylist/recent-hard/count")).result);
        }

        [Fact]
        public async Task BrowsingPagesAFiltersCardsInOrderDeletesOneAndLeavesDeletingAllToTheServer()
        {
            var application = await this.StartSyncedUserAsync();
            await AddCardAsync("kasa", "傘", "s2");
            await AddCardAsync("ame", "雨", "s1");
            // Two words make four cards.
            var cards = (await ListAsync("pending?skip=0&take=20")).Select(c => (string)c.cardId).ToList();
            // Card 0 is never answered and stays pending, so active holds cards 1 to 3 with
            // streaks 1, 2 and 3.
            for (int i = 0; i < cards.Count; i++)
            {
                // Answered right i times in a row, so each card's streak is its index.
                for (int n = 0; n < i; n++)
                    await AnswerAsync(cards[i], 4);
            }

            Assert.Contains("ReviewCardBrowserPresenter('active'", await CatalogueTests.RenderAsync(application, PageIdentifier.ReviewBrowse, P.REVIEW_FILTER, "active"));
            // Sorted by streak descending, the order is 3, 2, 1. Skipping one and taking one
            // leaves cards[2].
            var page = await ListAsync("active?skip=1&take=1&order=ConsecutiveCorrectDescending");
            Assert.Equal(cards[2], (string)Assert.Single(page).cardId);
            Assert.Equal(3, (int)(await CatalogueTests.ApiAsync("get", "studylist/active/count")).result);

            Assert.True((bool)(await CatalogueTests.ApiAsync("delete", "studylist/" + cards[3])).success);
            // After cards[3] is deleted, the descending order is cards[2] then cards[1].
            Assert.Equal(new[] { cards[2], cards[1] }, (await ListAsync("active?skip=0&take=20&order=ConsecutiveCorrectDescending")).Select(c => (string)c.cardId));

            var all = await CatalogueTests.ApiAsync("delete", "studylist/all");
            Assert.False((bool)all.success);
            Assert.Equal("Unexpectedly could not delete studylist item: This method is not yet implemented in the client. Please delete cards from the server, and then synchronize.", (string)all.message);
            // The count is still 2, which proves the failed delete-all removed nothing.
            Assert.Equal(2, (int)(await CatalogueTests.ApiAsync("get", "studylist/active/count")).result);
        }

        [Fact]
        public async Task ReviewingRecordsEachAnswerAndAWrongOneComesBackSoonerThanARightOne()
        {
            var application = await this.StartSyncedUserAsync();
            await AddCardAsync("kasa", "傘", "s2");
            Assert.Contains("presenter = new ReviewPresenter('due-and-pending-auto-importable', 3, 1.3,", await CatalogueTests.RenderAsync(application, PageIdentifier.ReviewSrs, P.REVIEW_FILTER, "due-and-pending-auto-importable"));
            // This filter includes new cards, so kasa's two unanswered cards both appear.
            var due = await ListAsync("due-and-pending-auto-importable?skip=0&take=20");
            string wrong = due[0].cardId, right = due[1].cardId;

            // Taken before the answers, so it gives a lower bound for the due dates computed from
            // them.
            var answered = DateTime.UtcNow;
            Assert.Equal("Your Q-score of 1 has been recorded for card " + wrong + ".", (string)(await AnswerAsync(wrong, 1)).message);
            await AnswerAsync(right, 4);

            var cards = (await ListAsync("active?skip=0&take=20")).ToDictionary(c => (string)c.cardId);
            // The tuple holds total correct, total incorrect, streak and last q. The wrong answer
            // resets the streak to 0.
            Assert.Equal((0, 1, 0, 1), ((int)cards[wrong].totalCorrect, (int)cards[wrong].totalIncorrect, (int)cards[wrong].consecutiveCorrect, (int)cards[wrong].q));
            Assert.Equal((1, 0, 1, 4), ((int)cards[right].totalCorrect, (int)cards[right].totalIncorrect, (int)cards[right].consecutiveCorrect, (int)cards[right].q));
            DateTime wrongDue = ((DateTime)cards[wrong].nextDueDate).ToUniversalTime(), rightDue = ((DateTime)cards[right].nextDueDate).ToUniversalTime();
            // A wrong answer makes the card due at once, somewhere between the answer and now.
            Assert.InRange(wrongDue, answered, DateTime.UtcNow);
            Assert.True(rightDue > answered.AddHours(12));
            // Only the wrongly answered card is due; the right one is pushed past twelve hours.
            Assert.Equal(wrong, (string)Assert.Single(await ListAsync("due?skip=0&take=20")).cardId);
        }

        [Fact]
        public async Task CardsResultsAndDeletionsReachTheUsersOtherDeviceAfterBothSync()
        {
            // The first device is the engine created by the setup; its session supplies the user
            // id and address used below.
            var first = (await this.StartSyncedUserAsync()).Engine;
            var session = first.UserManager.CurrentUserSession;
            // The second device's engine is the one the app's controllers call from here on.
            var second = await this.server.CreateEngineAsync();
            Assert.True((await second.UserManager.LogInAsync(session.EmailAddress, PASSWORD, null)).Success);
            // The second device needs the article hierarchy before cards that reference hibi-1-a
            // can be added on it.
            await SyncAsync(second, HIERARCHY_SYNC);

            // On the second device: two words added, one card answered, one deleted.
            await AddCardAsync("kasa", "傘", "s2");
            await AddCardAsync("ame", "雨", "s1");
            // Of these four cards, one is answered and one deleted, so three remain.
            var cards = (await ListAsync("pending?skip=0&take=20")).Select(c => (string)c.cardId).ToList();
            await AnswerAsync(cards[0], 4);
            Assert.True((bool)(await CatalogueTests.ApiAsync("delete", "studylist/" + cards[1])).success);
            // The second device syncs first, so its changes are on the server before the first
            // device downloads.
            await SyncAsync(second, USER_DATA_SYNC);
            await SyncAsync(first, USER_DATA_SYNC);

            // The three remaining cards must reach the first device.
            Assert.Equal(3, (await first.DataStore.UserReviewCards.GetUserReviewCardsAsync(session.UserID)).Count);
            // Equal summaries show that the first device received the answer statistics and
            // contexts as well as the cards.
            Assert.Equal(await SummaryAsync(second, session.UserID), await SummaryAsync(first, session.UserID));

            // And back: the first device answers a card wrong and deletes another.
            await first.DataStore.UserReviewCards.AddUserReviewCardResultAsync(session.UserID, cards[0], 1);
            // These changes go straight to the first device's data store, bypassing the API that
            // now drives the second engine.
            await first.DataStore.UserReviewCards.DeleteUserReviewCardAsync(session.UserID, cards[2]);
            // Here the order is reversed: the first device uploads, then the second downloads.
            await SyncAsync(first, USER_DATA_SYNC);
            await SyncAsync(second, USER_DATA_SYNC);

            var onSecond = await second.DataStore.UserReviewCards.GetUserReviewCardsAsync(session.UserID);
            Assert.Equal(2, onSecond.Count);
            // The right answer from the second device and the wrong one from the first must both
            // count, giving 1 and 1.
            Assert.Equal((1, 1), (onSecond.Single(c => c.CardID == cards[0]).TotalCorrect, onSecond.Single(c => c.CardID == cards[0]).TotalIncorrect));
            Assert.Equal(await SummaryAsync(first, session.UserID), await SummaryAsync(second, session.UserID));
        }

        #region Helpers

        /// <summary>A new user synced with everything downloaded, as CatalogueTests starts one; background sync off.</summary>
        async Task<SatoriReaderApplication> StartSyncedUserAsync()
        {
            // The other two values are discarded. Background sync is turned off so that syncs run
            // only where a test calls SyncAsync.
            var (application, _, _) = await new CatalogueTests(this.server).StartSyncedUserAsync("All");
            application.Engine.SyncManager.BackgroundSyncEnabled = false;
            return application;
        }

        /// <summary>The Article page's call adding a word of episode hibi-1-a to the study list.</summary>
        static async Task AddCardAsync(string entryID, string expression, string sentenceID)
        {
            // The sense id and the definition are both derived from the entry id, for example
            // "kasa" gives "kasa-1" and "kasa".
            var body = "{\"entryID\":\"" + entryID + "\",\"senseID\":\"" + entryID + "-1\",\"sentenceID\":\"" + sentenceID + "\",\"expression\":\"" + expression + "\",\"definition\":\"" + entryID + "\",\"articleCode\":\"hibi-1-a\"}";
            Assert.True((bool)(await CatalogueTests.ApiAsync("post", "studylist", body)).success);
        }

        static async Task<List<dynamic>> ListAsync(string filterAndQuery)
        {
            var answer = await CatalogueTests.ApiAsync("get", "studylist/" + filterAndQuery);
            Assert.True((bool)answer.success);
            // The dynamic result is listed once, so callers can index it and enumerate it more
            // than once.
            return ((IEnumerable<dynamic>)answer.result).ToList();
        }

        static async Task<dynamic> AnswerAsync(string cardID, int q)
        {
            // The full answer is returned so that callers can check its message.
            var answer = await CatalogueTests.ApiAsync("put", "studylist/" + cardID + "?q=" + q);
            Assert.True((bool)answer.success);
            return answer;
        }

        static async Task SyncAsync(SatoriReaderEngine engine, SyncManagerSyncOptions options)
        {
            // A sync that fails, or ends in any status other than success, fails the test right
            // here.
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(engine, options)).Status);
        }

        /// <summary>A device's cards as one text: card, word, statistics and contexts.</summary>
        static async Task<string> SummaryAsync(SatoriReaderEngine engine, string userID)
        {
            // Cards are sorted by id so two devices compare equal whatever order each stores them
            // in. The due date is compared as UTC ticks, so the offset does not matter.
            var cards = await engine.DataStore.UserReviewCards.GetUserReviewCardsAsync(userID);
            return string.Join("\n", cards.OrderBy(c => c.CardID).Select(c => string.Join(" ", c.CardID, c.Expression, c.TotalCorrect, c.TotalIncorrect,
                c.ConsecutiveCorrect, c.NextDueDate.UtcTicks, string.Join(",", c.Contexts.Select(x => x.ArticleCode + "/" + x.SentenceID)))));
        }

        #endregion
    }
}
