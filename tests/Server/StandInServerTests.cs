/*
 * Integration tests run real engine instances against a local server provided by the shared
 * StandInServerFixture. They cover sign-up, sign-in and sign-out, a full sync with per-series
 * download rules, server-side refusal of paid audio, review cards syncing between two devices of
 * one account, and the three kanji importers. The account tests build engines through the
 * fixture's CreateEngineAsync, SignUpAndVerifyAsync and static SyncAsync helpers. The importer
 * tests instead call PointAtServer and then build a bare data store from DataSyncFixture.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Import;
using QuaviLio.Tests.Engine;
using Xunit;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.Tests.Server
{
    /// <summary>
    /// xUnit injects the fixture for this named collection into the constructor and runs the tests
    /// in one collection one after another, not in parallel.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class StandInServerTests
    {
        /// <summary>
        /// This fixture instance is shared by every test here, so accounts made by one test stay on
        /// the server for the others.
        /// </summary>
        readonly StandInServerFixture server;

        public StandInServerTests(StandInServerFixture server)
        {
            this.server = server;
        }

        static string NewEmailAddress()
        {
            return "reader-" + Guid.NewGuid().ToString("N") + "@mail.example";
        }

        [Fact]
        public async Task SignUpVerifySignInFullSyncAndSignOut()
        {
            var engine = await this.server.CreateEngineAsync();
            var email = NewEmailAddress();
            // The test signs up and then logs out, so the LogInAsync below starts from a
            // logged-out engine rather than reusing the sign-up session.
            await this.server.SignUpAndVerifyAsync(engine, email, "kasa-to-ame");
            await engine.UserManager.LogOutAsync();

            var signIn = await engine.UserManager.LogInAsync(email, "kasa-to-ame", null);
            Assert.True(signIn.Success, signIn.Message);
            // The setting is All, so the later checks show that the paid series is still withheld
            // even though every download is allowed.
            await engine.DataStore.DeviceSettings.SetDevicePreferenceAsync(Constants.Preferences.DEVICE_CONTENT_DOWNLOAD_SETTING, DeviceDownloadSetting.All.ToString());

            // Both force flags are set, so this one sync pulls user data and the article hierarchy
            // before the asserts below read them.
            var sync = await StandInServerFixture.SyncAsync(engine, new SyncManagerSyncOptions { ForceUserDataSync = true, ForceArticleHierarchySync = true });
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, sync.Status);

            // The free series' content, images and audio are on the device; the paid set's content and audio are not.
            Assert.Equal(new[] { "hibi", "tabi" }, engine.ArticleHierarchy.ArticleSeries.Select(s => s.Code));
            Assert.Contains("今日", (await engine.ArticleHierarchy.GetArticleInstanceAsync("hibi-1-a", true)).Content);
            Assert.Contains("公園", (await engine.ArticleHierarchy.GetArticleInstanceAsync("hibi-2-a", true)).Content);
            // Paid article content stays null even though the paid series is listed in the
            // hierarchy.
            Assert.Null((await engine.ArticleHierarchy.GetArticleInstanceAsync("tabi-1-a", true)).Content);
            Assert.True(await engine.FileManager.FileExistsAsync("hibi-2-a.wav", Constants.Directories.AUDIO_DIRECTORY_NAME));
            Assert.False(await engine.FileManager.FileExistsAsync("tabi-1-a.wav", Constants.Directories.AUDIO_DIRECTORY_NAME));
            // The paid series' image is present while its audio is not, so images are fetched
            // regardless of subscription.
            Assert.True(await engine.FileManager.FileExistsAsync("tabi-6x1.svg", Constants.Directories.IMAGES_DIRECTORY_NAME));
            Assert.True(await engine.FileManager.FileExistsAsync("hibi-2.svg", Constants.Directories.IMAGES_DIRECTORY_NAME));

            // The server itself refuses the paid set's audio to a session without a subscription.
            var token = engine.UserManager.CurrentUserSession.Token;
            // The free audio URL starts with the fixture's BaseUrl, which shows that this server
            // serves the file and not some other host.
            Assert.StartsWith(this.server.BaseUrl, await engine.ArticleHierarchy.GetAudioFileUrlAsync("hibi-1-a", token, CancellationToken.None));
            // For the paid article, the same call with the same token throws
            // DownloadFailedException instead of returning a URL.
            await Assert.ThrowsAsync<DownloadFailedException>(() => engine.ArticleHierarchy.GetAudioFileUrlAsync("tabi-1-a", token, CancellationToken.None));

            await engine.UserManager.LogOutAsync();
            Assert.Null(engine.UserManager.CurrentUserSession);
            // The old token still fails server verification after logout, so logging out ends the
            // session on the server and not only on the device.
            Assert.False((await engine.UserManager.VerifySessionTokenAsync(token)).Success);
        }

        [Fact]
        public async Task AWrongPasswordIsRefused()
        {
            var engine = await this.server.CreateEngineAsync();
            var email = NewEmailAddress();
            await this.server.SignUpAndVerifyAsync(engine, email, "kasa-to-ame");
            await engine.UserManager.LogOutAsync();

            var signIn = await engine.UserManager.LogInAsync(email, "kasa-to-yuki", null);

            Assert.False(signIn.Success);
            // The message is matched word for word, so any change to the server's wording breaks
            // this test.
            Assert.Equal("The e-mail address or password you entered is incorrect.", signIn.Message);
            Assert.Null(engine.UserManager.CurrentUserSession);
        }

        [Fact]
        public async Task TwoDevicesOfOneUserSeeEachOthersReviewCards()
        {
            var first = await this.server.CreateEngineAsync();
            var email = NewEmailAddress();
            await this.server.SignUpAndVerifyAsync(first, email, "kasa-to-ame");
            var second = await this.server.CreateEngineAsync();
            // The second engine logs in to the same account instead of signing up, so both engines
            // use the one userID read below.
            Assert.True((await second.UserManager.LogInAsync(email, "kasa-to-ame", null)).Success);
            var userID = first.UserManager.CurrentUserSession.UserID;
            var options = new SyncManagerSyncOptions { ForceUserDataSync = true, PreferFastSync = true };

            // Each device's first sync is a full one; then each adds a card.
            foreach (var engine in new[] { first, second })
            {
                Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(engine, options)).Status);
            }
            await first.DataStore.UserReviewCards.AddUserReviewCardsAsync(userID, "entry-ame", "sense-ame", "雨", "rain", "hibi-1-a", "s1", UserReviewCardCreationDirections.JapaneseToEnglishOnly);
            await second.DataStore.UserReviewCards.AddUserReviewCardsAsync(userID, "entry-kouen", "sense-kouen", "公園", "park", "hibi-2-a", "k1", UserReviewCardCreationDirections.JapaneseToEnglishOnly);

            // The order first, second, first is needed. First uploads 雨. Second uploads 公園 and
            // downloads 雨. First then downloads 公園, and without that last sync it would lack that
            // card.
            foreach (var engine in new[] { first, second, first })
            {
                Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(engine, options)).Status);
            }

            foreach (var engine in new[] { first, second })
            {
                var cards = await engine.DataStore.UserReviewCards.GetUserReviewCardsAsync(userID);
                // Sorting ordinally makes the check independent of sync order. 公 (U+516C) sorts
                // before 雨 (U+96E8).
                Assert.Equal(new[] { "公園", "雨" }, cards.Select(c => c.Expression).OrderBy(e => e, StringComparer.Ordinal));
            }
        }

        [Fact]
        public async Task ImportsFromEachKanjiServiceStoreTheKnownKanji()
        {
            // PointAtServer is called before the store is built and the importers run.
            this.server.PointAtServer();
            var store = (await DataSyncFixture.CreateAsync()).DataStore;
            const string USER = "kanji-user";
            await store.UserSettings.SetUserPreferenceAsync(USER, Constants.Preferences.WANI_KANI_PERSONAL_ACCESS_TOKEN_API_V2, "wk-sample-key");
            await store.UserSettings.SetUserPreferenceAsync(USER, Constants.Preferences.WANI_KANI_SRS_LEVEL_FILTER, "6");
            await store.UserSettings.SetUserPreferenceAsync(USER, Constants.Preferences.KANSHUDO_PUBLIC_API_KEY, "ks-sample-key");
            await store.UserSettings.SetUserPreferenceAsync(USER, Constants.Preferences.KANSHUDO_MASTERY_LEVEL_FILTER, "4");
            await store.UserSettings.SetUserPreferenceAsync(USER, Constants.Preferences.NATIVSHARK_PUBLIC_API_KEY, "ns-sample-key");
            await store.UserSettings.SetUserPreferenceAsync(USER, Constants.Preferences.NATIVSHARK_MASTERY_LEVEL_FILTER, "3");

            // Each importer reports only its own kanji, filtered by the level preference set for
            // that service above.
            Assert.Equal("雨日朝車", (await new WaniKaniImporter().ImportAsync(USER, store)).WaniKaniKnown);
            Assert.Equal("公園", (await new KanshudoImporter().ImportAsync(USER, store)).KanshudoKnown);
            Assert.Equal("手紙", (await new NativSharkImporter().ImportAsync(USER, store)).NativSharkKnown);
            // The stored custom known kanji is the three results joined in the order the importers
            // ran: WaniKani, then Kanshudo, then NativShark.
            Assert.Equal("雨日朝車公園手紙", await store.UserSettings.GetCustomKnownKanjiAsync(USER));
        }

        [Fact]
        public async Task AnUnknownKanjiServiceKeyFailsTheImportAndKeepsTheKnownKanji()
        {
            this.server.PointAtServer();
            var store = (await DataSyncFixture.CreateAsync()).DataStore;
            const string USER = "kanji-user";
            // Seeding 山 before the imports lets the final assert show that failed imports leave
            // the existing list untouched.
            await store.UserSettings.SetCustomKnownKanjiAsync(USER, "山");
            await store.UserSettings.SetUserPreferenceAsync(USER, Constants.Preferences.WANI_KANI_PERSONAL_ACCESS_TOKEN_API_V2, "not-a-key");
            await store.UserSettings.SetUserPreferenceAsync(USER, Constants.Preferences.WANI_KANI_SRS_LEVEL_FILTER, "6");
            await store.UserSettings.SetUserPreferenceAsync(USER, Constants.Preferences.KANSHUDO_PUBLIC_API_KEY, "not-a-key");
            await store.UserSettings.SetUserPreferenceAsync(USER, Constants.Preferences.KANSHUDO_MASTERY_LEVEL_FILTER, "4");

            // ThrowsAnyAsync also accepts derived exception types, so the test pins only that the
            // import fails, not how.
            await Assert.ThrowsAnyAsync<Exception>(() => new WaniKaniImporter().ImportAsync(USER, store));
            await Assert.ThrowsAnyAsync<Exception>(() => new KanshudoImporter().ImportAsync(USER, store));
            Assert.Equal("山", await store.UserSettings.GetCustomKnownKanjiAsync(USER));
        }
    }
}
