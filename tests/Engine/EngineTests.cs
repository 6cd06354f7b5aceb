/*
 * Exercises SatoriReaderEngine from the outside: an engine built on an empty temporary file store,
 * one started from a session file written beforehand, the spaced-repetition scheduling of review
 * cards, and UpgradeManager's on-disk record of finished steps. CreateEngineAsync gives one
 * TempFileManager to both the logger and the engine, so each test works in its own files.
 * SyncToEndAsync starts a forced sync and returns the first progress status that is not Running.
 * The class is in the "SATORI_SERVER_URL_PREFIX" collection with the other test classes, so xUnit
 * runs them one after another while one of them changes that environment variable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.InAppBilling;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Payments;
using QuaviLio.SatoriReader.Mobile.Engine;
using Xunit;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.Tests.Engine
{
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class EngineTests
    {
        /// <summary>
        /// User ID shared by the review cards, the preference and the saved session.
        /// </summary>
        const string USER = "user-1";

        [Fact]
        public async Task EngineStartsWithNoSessionAndSyncEndsWithTheSessionError()
        {
            // A fresh TempFileManager holds no session file, so the engine starts signed out and
            // the sync stops with UserSessionError instead of a network error.
            var engine = await CreateEngineAsync(new TempFileManager());

            Assert.Null(engine.UserManager.CurrentUserSession);
            Assert.Equal(SyncManagerProgress.SyncStatus.UserSessionError, await SyncToEndAsync(engine));
        }

        [Fact]
        public async Task WithASavedSessionAndNoServerSyncEndsWithTheSyncError()
        {
            var files = new TempFileManager();
            // Expiry a day ahead, so the session is still unexpired when the engine loads it.
            var session = new UserSession { UserID = USER, EmailAddress = "user@example.test", Token = "token", Expires = DateTimeOffset.UtcNow.AddDays(1) };
            // Written under the sessions directory as "current.json" before the engine exists,
            // which is how the engine below knows USER.
            await files.WriteAllTextAsync(JsonConvert.SerializeObject(session), "current.json", Constants.Directories.SESSIONS_DIRECTORY_NAME);
            // Kept so the finally block can put it back, even when it was unset: setting null
            // removes the variable.
            string previousPrefix = Environment.GetEnvironmentVariable("SATORI_SERVER_URL_PREFIX");
            // Nothing listens on port 1.
            Environment.SetEnvironmentVariable("SATORI_SERVER_URL_PREFIX", "http://127.0.0.1:1");
            try
            {
                var engine = await CreateEngineAsync(files);

                Assert.Equal(USER, engine.UserManager.CurrentUserSession.UserID);
                Assert.Equal(SyncManagerProgress.SyncStatus.SyncError, await SyncToEndAsync(engine));
            }
            finally
            {
                Environment.SetEnvironmentVariable("SATORI_SERVER_URL_PREFIX", previousPrefix);
            }
        }

        [Fact]
        public async Task AnsweringACardMovesItsDueDateAsTheSpacedRepetitionRulesSay()
        {
            var f = await DataSyncFixture.CreateAsync();
            var cards = f.DataStore.UserReviewCards;
            // With the zone set to UTC, the 02:00 local due time checked below is 02:00 UTC.
            await f.DataStore.UserSettings.SetUserPreferenceAsync(USER, Constants.Preferences.LOCAL_TIMEZONE_ID_SETTING, "UTC");
            // JapaneseToEnglishOnly creates one card, which Assert.Single depends on.
            await cards.AddUserReviewCardsAsync(USER, "entry-1", "sense-1", "日本", "Japan", "article-1", "sentence-1", UserReviewCardCreationDirections.JapaneseToEnglishOnly);
            string cardID = Assert.Single(await cards.GetUserReviewCardsAsync(USER)).CardID;

            // A first pass with q 4 schedules the card two days on, at 02:00 in the user's time zone.
            await cards.AddUserReviewCardResultAsync(USER, cardID, 4);
            var passed = Assert.Single(await cards.GetUserReviewCardsAsync(USER));
            // Worked case: a pass with quality 4 on day D (any hour, UTC) gives D + 2 days at
            // 02:00 UTC.
            Assert.Equal(DateTime.UtcNow.Date.AddDays(2).AddHours(2), passed.NextDueDate.UtcDateTime);
            Assert.Equal(1, passed.ConsecutiveCorrect);

            // A fail makes it due at once and restarts the streak.
            var beforeFail = DateTimeOffset.UtcNow;
            await cards.AddUserReviewCardResultAsync(USER, cardID, 1);
            var failed = Assert.Single(await cards.GetUserReviewCardsAsync(USER));
            // The fail's due time must fall between the moment before the answer and now.
            Assert.InRange(failed.NextDueDate, beforeFail, DateTimeOffset.UtcNow);
            Assert.Equal(0, failed.ConsecutiveCorrect);
            Assert.Equal(1, failed.TotalIncorrect);
        }

        [Fact]
        public async Task UpgradeManagerRunsAComponentsStepsOnceAndRecordsThem()
        {
            var files = new TempFileManager();
            var component = new CountingComponent();

            // Two separate managers on the same files: the second finds the recorded version code
            // on disk and runs no step, so Steps stays { 1 }.
            await new UpgradeManager(files).Upgrade(component);
            await new UpgradeManager(files).Upgrade(component);

            Assert.Equal(new List<int> { 1 }, component.Steps);
            // The record file is named from ComponentName plus a fixed suffix and holds the last
            // version code that ran.
            Assert.Equal("1", await files.ReadAllTextAsync(SimpleFileManagerStorageType.Persistent, "counting_upgraded_through_version_code.txt", Constants.Directories.UPGRADES_DIRECTORY_NAME));
        }

        static async Task<SatoriReaderEngine> CreateEngineAsync(TempFileManager files)
        {
            var logger = new SimpleFileLogger(files);
            return await SatoriReaderEngine.CreateAsync(files, new BillingSubscriptionManager(logger), logger);
        }

        static async Task<SyncManagerProgress.SyncStatus> SyncToEndAsync(SatoriReaderEngine engine)
        {
            // TrySetResult below, not SetResult, because reports arriving after the end must not
            // throw.
            var end = new TaskCompletionSource<SyncManagerProgress.SyncStatus>();
            var progress = new Progress<SyncManagerProgress>(p =>
            {
                if (p.Status != SyncManagerProgress.SyncStatus.Running)
                {
                    end.TrySetResult(p.Status);
                }
            });
            engine.SyncManager.StartSync(new SyncManagerSyncOptions { ForceUserDataSync = true, ForceArticleHierarchySync = true }, progress);
            // WaitAsync throws TimeoutException if no final status comes within 60 seconds.
            return await end.Task.WaitAsync(TimeSpan.FromSeconds(60));
        }

        /// <summary>
        /// Records each version code it is asked for and reports every step as successful.
        /// </summary>
        class CountingComponent : IUpgradeableComponent
        {
            public List<int> Steps { get; } = new List<int>();

            public string ComponentName => "counting";

            public Task<bool> UpgradeToVersionCode(int code)
            {
                this.Steps.Add(code);
                return Task.FromResult(true);
            }
        }
    }
}
