/*
 * Checks the preference calls that page scripts make under /api/preferences. Values are validated,
 * stored either per user or per device (device keys are marked with a device: prefix in the
 * expectations), shown on the Preferences and custom kanji pages and fed into the Article page's
 * script. The tests also check that a sync carries user preferences to another device but not
 * device ones. Each test starts from SignedUpApplicationAsync or SyncedApplicationAsync, makes
 * calls through CallAsync for whichever user the app has signed in, and reads results back from
 * the data store or from rendered HTML through ShownValue. The theme test changes the shared
 * Android configuration and sets it back to night-off at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content.Res;
using Newtonsoft.Json;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Tests.Android;
using QuaviLio.Tests.Mobile;
using QuaviLio.Tests.Server;
using Xunit;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using P = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants.Preferences;

namespace QuaviLio.Tests.Jobs
{
    /// <summary>
    /// Shares the collection of tests that change SATORI_SERVER_URL_PREFIX, so xUnit never runs
    /// them at the same time as one another.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class PreferencesTests
    {
        /// <summary>
        /// One password serves every account, since each account gets a unique email address.
        /// </summary>
        static readonly string PASSWORD = "kasa-to-ame";
        readonly StandInServerFixture server;

        /// <summary>
        /// xUnit supplies the collection's fixture through this constructor.
        /// </summary>
        public PreferencesTests(StandInServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public async Task EveryCategoryIsStoredAndShownAndOnlyUserPreferencesReachTheUsersOtherDevice()
        {
            // The email is returned so a second engine can log in to the same account later.
            var (application, email) = await this.SignedUpApplicationAsync();
            var engine = application.Engine;
            var userID = engine.UserManager.CurrentUserSession.UserID;
            // The theme is a device preference whose key is built from the user ID, so each user
            // on a device has their own theme.
            var theme = string.Format(P.DEVICE_THEME_FOR_USER_ID_FORMAT_STRING, userID);
            // Used for every sync in this test so user data is always exchanged.
            var options = new SyncManagerSyncOptions { ForceUserDataSync = true, PreferFastSync = true };
            // An initial sync before any change, so the later sync only has this test's changes to
            // send.
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(engine, options)).Status);
            // Reading an article adds to the day's activity score, which syncs too.
            await ArticleHtmlAsync(application);

            // Category, value sent, value stored (under the key; device keys are marked), and
            // whether the Preferences page has a control for it.
            var categories = new (string, string, string, string, bool)[]
            {
                ("article-kanji", "standard", "Standard", P.ARTICLE_KANJI_SETTING, true),
                ("article-furigana", "All", "All", P.ARTICLE_FURIGANA_SETTING, true),
                ("article-spaces", "Words", "Words", P.ARTICLE_SPACES_SETTING, true),
                ("known-kanji", "JlptN4", "JlptN4", P.KNOWN_KANJI_SET_NAME_SETTING, true),
                ("user-review-card-creation-directions", "EnglishToJapaneseOnly", "EnglishToJapaneseOnly", P.USER_REVIEW_CARD_CREATION_DIRECTIONS, true),
                ("second-interval", "5", "5", P.SECOND_INTERVAL_SETTING, true),
                ("easy-bonus-factor", "1.5", "1.5", P.EASY_BONUS_FACTOR_SETTING, true),
                ("srs-keyboard-shortcuts", "anki", "Anki", P.SRS_KEYBOARD_SHORTCUTS_SETTING, true),
                ("local-timezone-id", "Asia~Tokyo", "Asia/Tokyo", P.LOCAL_TIMEZONE_ID_SETTING, true),
                ("disqus-account", "External", "External", P.DISQUS_ACCOUNT_SETTING, true),
                ("discussion-display-name", "Hana%20%3CS%3E", "Hana S", P.DISCUSSION_DISPLAY_NAME, true),
                ("discussion-icon", "avatar-sakura", "avatar-sakura", P.DISCUSSION_ICON_SETTING, true),
                ("disqus-email-address", "true", "True", P.DISQUS_SHARE_EMAIL_ADDRESS, true),
                ("communication", "minimum", "minimum", P.COMMUNICATION_SETTING, true),
                ("user-review-card-target-active-intensive-number-of-cards", "60", "60", P.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS, false),
                ("user-review-card-maintenance-consecutive-correct-threshold", "4", "4", P.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD, false),
                ("user-review-card-learned-consecutive-correct-threshold", "12", "12", P.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD, false),
                ("welcome-tour-current-step", "2", "2", P.WELCOME_TOUR_CURRENT_STEP_INDEX_SETTING, false),
                ("audio-download-terms-agreed", "true", "True", P.AUDIO_DOWNLOAD_TERMS_AGREED, false),
                ("never-request-feedback", "true", "True", P.NEVER_REQUEST_FEEDBACK, false),
                ("device-theme-name", "dark", "Dark", "device:" + theme, true),
                ("logging-level", "verbose", "verbose", "device:" + P.DEVICE_LOGGING_LEVEL, true),
                ("show-welcome-tour", "true", "True", "device:" + P.DEVICE_SHOW_MOBILE_WELCOME_BANNER, false),
                ("device-optional-file-purge-requested", "true", "True", "device:" + P.DEVICE_CONTENT_OPTIONAL_FILE_PURGE_REQUESTED, false),
            };
            // Some values are stored in another form than sent: Asia~Tokyo is stored as
            // Asia/Tokyo, anki as Anki, and Hana%20%3CS%3E as Hana S. The category is passed as
            // the assertion's message so a failure names it.
            foreach (var (category, sent, _, _, _) in categories)
            {
                Assert.True((bool)(await CallAsync("put", category + "/" + sent)).success, category);
            }

            // The page is rendered once, after every value is set.
            var html = (await application.Content.RenderWebContent(PageIdentifier.Preferences)).Html;
            var userPreferences = await engine.DataStore.UserSettings.GetUserPreferencesAsync(userID);
            foreach (var (category, _, stored, key, onPage) in categories)
            {
                // Keys starting with device: drop that seven-character prefix and are read from
                // the device settings; the others are indexed straight into the user's
                // preferences, which throws if the key was never stored.
                var device = key.StartsWith("device:") ? await engine.DataStore.DeviceSettings.GetDevicePreferenceAsync(key.Substring(7), null) : null;
                Assert.Equal(stored, device ?? userPreferences[key]);
                // Controls absent from the page are skipped, and the shown value is compared
                // ignoring case; the message includes what the page showed.
                Assert.True(!onPage || string.Equals(stored, ShownValue(html, category), StringComparison.OrdinalIgnoreCase), category + " shows " + ShownValue(html, category));
            }
            // The five categories that can be read back.
            foreach (var category in new[] { "article-kanji", "article-furigana", "article-spaces", "known-kanji", "audio-download-terms-agreed" })
            {
                // A GET answers with the stored form, for example Standard for a value sent as
                // standard.
                Assert.Equal(categories.Single(c => c.Item1 == category).Item3, (string)(await CallAsync("get", category)).result);
            }

            // The user's other device gets the user preferences by sync, none of this device's.
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(engine, options)).Status);
            // The second engine logs in to the same account and syncs, which stands for the user's
            // other device.
            var other = await this.server.CreateEngineAsync();
            Assert.True((await other.UserManager.LogInAsync(email, PASSWORD, null)).Success);
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(other, options)).Status);
            var otherPreferences = await other.DataStore.UserSettings.GetUserPreferencesAsync(userID);
            var otherDevice = await other.DataStore.DeviceSettings.GetDevicePreferencesAsync();
            foreach (var (category, _, stored, key, _) in categories)
            {
                // Device values must differ on the other device (it has none of them, or has its
                // own); user values must match exactly.
                if (key.StartsWith("device:"))
                    Assert.NotEqual(stored, otherDevice.GetValueOrDefault(key.Substring(7)));
                else
                    Assert.Equal(stored, otherPreferences.GetValueOrDefault(key));
            }
            // The window runs from seven days ago to tomorrow, so today's score from the article
            // read is inside it.
            var week = (DateTimeOffset.UtcNow.AddDays(-7), DateTimeOffset.UtcNow.AddDays(1));
            var scores = await engine.DataStore.UserHistory.GetUserActivityScoresByDateAsync(userID, week.Item1, week.Item2);
            Assert.NotEmpty(scores);
            // The two lists are compared as serialized JSON, checking every field and the order.
            Assert.Equal(JsonConvert.SerializeObject(scores), JsonConvert.SerializeObject(await other.DataStore.UserHistory.GetUserActivityScoresByDateAsync(userID, week.Item1, week.Item2)));
        }

        [Fact]
        public async Task ARejectedCallAnswersWithTheControllersMessageAndStoresNothing()
        {
            var (application, _) = await this.SignedUpApplicationAsync();
            var userID = application.Engine.UserManager.CurrentUserSession.UserID;
            // Most rejected values answer with this one message; a range error and the import
            // error carry their own text.
            var unrecognizedValue = Constants.Messages.API_UNRECOGNIZED_PREFERENCE_VALUE;

            var rejected = new (string, string, string)[]
            {
                ("put", "article-kanji/Some", unrecognizedValue),
                ("put", "second-interval/9", unrecognizedValue),
                ("put", "easy-bonus-factor/1.9", unrecognizedValue),
                ("put", "communication/loud", unrecognizedValue),
                ("put", "device-theme-name/Sepia", unrecognizedValue),
                ("put", "user-review-card-learned-consecutive-correct-threshold/2", "Please select a value between 3 and 50 for your learned consecutive correct threshold."),
                ("put", "no-such-preference/1", Constants.Messages.API_UNRECOGNIZED_PREFERENCE_NAME),
                ("get", "second-interval", Constants.Messages.API_UNRECOGNIZED_PREFERENCE_NAME),
                ("get", "known-kanji/some", Constants.Messages.API_INVALID_PARAMETER_COMBINATION),
                ("put", ImportPath("kanshudo", "ks-sample-key", "5"), "Please enter a kanji mastery level of between 1 and 4."),
            };
            foreach (var (verb, path, message) in rejected)
            {
                var answer = await CallAsync(verb, path);
                // Each call is refused; the path is the assertion's message so a failure names the
                // call.
                Assert.False((bool)answer.success, path);
                Assert.Equal(message, (string)answer.message);
            }
            // After every refusal the only stored user preference is the kanshudo API key, which
            // the refused import left behind.
            Assert.Equal(new[] { P.KANSHUDO_PUBLIC_API_KEY }, (await application.Engine.DataStore.UserSettings.GetUserPreferencesAsync(userID)).Keys);

            // Once logged out, any preference call answers with the not-logged-in message.
            await application.Engine.UserManager.LogOutAsync();
            Assert.Equal(Constants.Messages.API_USER_NOT_LOGGED_IN, (string)(await CallAsync("put", "article-kanji/None")).message);
        }

        [Fact]
        public async Task TheArticlePagesKnownKanjiFollowTheChosenNamedSet()
        {
            // Synced with the catalogue so the Article page can render hibi-1-a.
            var (application, _) = await this.SyncedApplicationAsync();

            // Before any choice, the Article script loads the default named set.
            Assert.Contains(KnownKanjiScript(KanjiUtilities.GetKanjiByNamedSet(Constants.Defaults.KNOWN_KANJI_SET_NAME_SETTING)), await ArticleHtmlAsync(application));
            // The set name is accepted in lower case.
            Assert.True((bool)(await CallAsync("put", "known-kanji/jlptn5")).success);
            Assert.Contains(KnownKanjiScript(KanjiUtilities.GetKanjiByNamedSet(KanjiNamedSet.JlptN5)), await ArticleHtmlAsync(application));
            // known-kanji/all answers with the kanji string itself rather than the set's name.
            Assert.Equal(KanjiUtilities.GetKanjiByNamedSet(KanjiNamedSet.JlptN5), (string)(await CallAsync("get", "known-kanji/all")).result);
        }

        [Fact]
        public async Task TheCustomKanjiPageSavesItsListWhichBecomesTheKnownKanji()
        {
            var (application, _) = await this.SyncedApplicationAsync();
            // The page's script sends its JSON to the same custom-known-kanji call used below.
            var page = (await application.Content.RenderWebContent(PageIdentifier.PreferencesCustomKanji)).Html;
            Assert.Contains("ajax.send(\"put\", \"/api/preferences/custom-known-kanji\", json", page);

            // The path already holds #1 and the body, so CallAsync appends nothing.
            var saved = await CallAsync("put", "custom-known-kanji#1/" + Uri.EscapeDataString("{\"known\":\"雨 雨、日本 abc\"}"));

            // Only the kanji are kept, each once, in the order first seen: the input's repeated
            // kanji, spaces, punctuation and Latin letters are all dropped.
            Assert.Equal("雨日本", (string)saved.result);
            // Saving a custom list switches the named set to Custom.
            Assert.Equal("Custom", (string)(await CallAsync("get", "known-kanji")).result);
            Assert.Contains("id=\"KnownKanji\">雨日本</textarea>", (await application.Content.RenderWebContent(PageIdentifier.PreferencesCustomKanji)).Html);
            // The saved list becomes the string the Article script loads.
            Assert.Contains(KnownKanjiScript("雨日本"), await ArticleHtmlAsync(application));
        }

        [Fact]
        public async Task KanjiImportsMergeTheServicesKanjiIntoTheKnownKanjiAndSyncReimportsWhenDue()
        {
            var (application, _) = await this.SyncedApplicationAsync();
            var store = application.Engine.DataStore.UserSettings;
            var userID = application.Engine.UserManager.CurrentUserSession.UserID;
            // Starts the known kanji from a single custom kanji so each import's additions can be
            // seen.
            await CallAsync("put", "custom-known-kanji#1/" + Uri.EscapeDataString("{\"known\":\"山\"}"));

            // Each source as the custom kanji page sends it; NativShark's level is the field's text.
            foreach (var (source, key, level, known) in new[] { ("wanikani", "wk-sample-key", "6", "山雨日朝車"), ("kanshudo", "ks-sample-key", "4", "山雨日朝車公園"), ("nativshark", "ns-sample-key", "\"3\"", "山雨日朝車公園手紙") })
            {
                // Each import answers with the merged known kanji, adding that source's kanji to
                // what is there: wanikani turns the single starting kanji into five, kanshudo adds
                // two more and nativshark another two. NativShark's level is sent as a quoted
                // string.
                Assert.Equal(known, (string)(await CallAsync("put", ImportPath(source, key, level))).result);
            }
            // The merged string is what known-kanji/all reads back.
            Assert.Equal("山雨日朝車公園手紙", (string)(await CallAsync("get", "known-kanji/all")).result);
            var page = (await application.Content.RenderWebContent(PageIdentifier.PreferencesCustomKanji)).Html;
            // The page fills the saved kanshudo key back into its field.
            Assert.Contains("id=\"KanshudoPublicApiKey\" placeholder=\"Your Kanshudo API Key\" value=\"ks-sample-key\"", page);

            // A key the service does not know answers with the importer's failure.
            var refused = await CallAsync("put", ImportPath("nativshark", "not-a-key", "3"));
            // An unknown key is refused, and the importer's message is passed through.
            Assert.False((bool)refused.success);
            Assert.Equal("An error occurred while retrieving your kanji data. Is your Access Token correct?", (string)refused.message);

            // Once WaniKani's last import is older than the interval, a sync imports it again
            // (Kanshudo's is recent, so not it).
            await CallAsync("put", "custom-known-kanji#1/" + Uri.EscapeDataString("{\"known\":\"川\"}"));
            // Backdates WaniKani's last import to one hour past the interval, in round-trip "o"
            // format, so the next sync sees it as due; Kanshudo's timestamp from the import above
            // is still recent.
            await store.SetUserPreferenceAsync(userID, P.WANI_KANI_WHEN_LAST_IMPORTED, DateTimeOffset.UtcNow.AddHours(-Constants.Defaults.KANJI_IMPORT_INTERVAL_HOURS - 1).ToString("o"));
            // Forcing user data makes the sync reach the import check.
            var sync = await StandInServerFixture.SyncAsync(application.Engine, new SyncManagerSyncOptions { ForceUserDataSync = true, PreferFastSync = true });

            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, sync.Status);
            // The list holds only the kanji saved just before plus the WaniKani import, and
            // nothing from the kanshudo import.
            Assert.Equal("川雨日朝車", await store.GetKnownKanjiAsync(userID));
        }

        [Fact]
        public async Task ThePageBodyCarriesTheChosenThemeOrTheSystemsForAuto()
        {
            var (application, _) = await this.SignedUpApplicationAsync();
            // This configuration object is process-wide, so its UiMode is set back in finally.
            var configuration = global::Android.App.Application.Context.Resources.Configuration;
            try
            {
                // Theme chosen, the system's mode, the theme the body carries.
                foreach (var (chosen, system, shown) in new[] { ("Dark", UiMode.NightNo, "dark"), ("Light", UiMode.NightYes, "light"), ("Auto", UiMode.NightYes, "dark"), ("Auto", UiMode.NightNo, "light") })
                {
                    // Set before the render so Auto is resolved against this mode.
                    configuration.UiMode = system;
                    Assert.True((bool)(await CallAsync("put", "device-theme-name/" + chosen)).success);
                    var html = (await application.Content.RenderWebContent(PageIdentifier.Preferences)).Html;

                    Assert.Contains("<body class=\"theme-" + shown + "\"", html);
                    // The Preferences control shows the chosen name, Auto included, not the
                    // resolved theme.
                    Assert.Equal(chosen, ShownValue(html, "device-theme-name"));
                }
                // The loop ended on NightNo, so the system theme reads Light; after switching to
                // NightYes it reads Dark.
                Assert.Equal("Light", (string)AppLayerTests.ReadResult(await SatoriProtocolHandler.HandleRestApiCallAsync("satori://api/get/system-theme#1")).result);
                configuration.UiMode = UiMode.NightYes;
                Assert.Equal("Dark", (string)AppLayerTests.ReadResult(await SatoriProtocolHandler.HandleRestApiCallAsync("satori://api/get/system-theme#1")).result);
            }
            finally
            {
                // Puts the mode back to night-off even if an assertion fails.
                configuration.UiMode = UiMode.NightNo;
            }
        }

        [Fact]
        public async Task TheDeviceSettingsPageSavesTheDownloadSettingAndPagesLogAtTheChosenLevel()
        {
            var (application, _) = await this.SignedUpApplicationAsync();
            var engine = application.Engine;

            // Signed in on a device with no download setting, the app asks for one first; the page
            // keeps the default theme whatever the user's.
            await CallAsync("put", "device-theme-name/Dark");
            // Signed in with no download setting, Welcome lands on DeviceSettings.
            var content = await application.Content.RenderWebContent(PageIdentifier.Welcome);
            Assert.Equal(PageIdentifier.DeviceSettings, content.PageIdentifier);
            // DeviceSettings is drawn in the light theme even though the user chose Dark just
            // before.
            Assert.Contains("<body class=\"theme-light\"", content.Html);
            Assert.Contains("ajax.send(\"put\", \"/api/preferences/device-download-setting/\" + setting", content.Html);
            Assert.True((bool)(await CallAsync("put", "device-download-setting/FavoritesAndBookmarks")).success);
            // The setting is stored as a device preference, not as a user preference.
            Assert.Equal("FavoritesAndBookmarks", await engine.DataStore.DeviceSettings.GetDevicePreferenceAsync(P.DEVICE_CONTENT_DOWNLOAD_SETTING, null));

            // Then on to sync, whose page logs at the device's level.
            content = await application.Content.RenderWebContent(PageIdentifier.Welcome);
            // With a download setting stored, Welcome now goes to Synchronize.
            Assert.Equal(PageIdentifier.Synchronize, content.PageIdentifier);
            // Before any choice, the page's logger runs at info.
            Assert.Contains("{ level: \"info\"", content.Html);
            // Waits until the engine reports a successful sync before the level is changed.
            BrowserActivityTests.WaitFor(() => engine.SyncManager.HasCompletedSyncSuccessfully);
            Assert.True((bool)(await CallAsync("put", "logging-level/verbose")).success);
            // After the change, a page rendered later logs at verbose.
            Assert.Contains("{ level: \"verbose\"", await ArticleHtmlAsync(application));
        }

        #region Helpers

        /// <summary>The app on a fresh device, with a new account signed up and verified on the stand-in.</summary>
        async Task<(SatoriReaderApplication, string)> SignedUpApplicationAsync()
        {
            // Resets the server URL in case an earlier test changed it.
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            // The N format gives 32 hex digits with no hyphens, so each call gets an address not
            // used before.
            var email = "prefs-" + Guid.NewGuid().ToString("N") + "@mail.example";
            await this.server.SignUpAndVerifyAsync(application.Engine, email, PASSWORD);
            return (application, email);
        }

        /// <summary>Signed up as above, then synced with the article catalogue.</summary>
        async Task<(SatoriReaderApplication, string)> SyncedApplicationAsync()
        {
            var (application, email) = await this.SignedUpApplicationAsync();
            // Forcing both user data and the article hierarchy gives the catalogue that the
            // Article renders and the imports need.
            var sync = await StandInServerFixture.SyncAsync(application.Engine, new SyncManagerSyncOptions { ForceUserDataSync = true, ForceArticleHierarchySync = true });
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, sync.Status);
            return (application, email);
        }

        static async Task<string> ArticleHtmlAsync(SatoriReaderApplication application)
        {
            // Every article render in this class uses the same episode code.
            var parameters = new Dictionary<string, string> { { PageParameters.ARTICLE_INSTANCE_CODE, "hibi-1-a" } };
            return (await application.Content.RenderWebContent(PageIdentifier.Article, parameters)).Html;
        }

        /// <summary>The Article page script's line that loads the known kanji.</summary>
        static string KnownKanjiScript(string kanji)
        {
            // Builds the exact script line, so Contains checks the whole kanji string.
            return "map.loadFromString(\"" + kanji + "\");";
        }

        /// <summary>The kanji-import-settings call of the custom kanji page for one source.</summary>
        static string ImportPath(string source, string apiKey, string level)
        {
            // The level is inserted unquoted, so "6" becomes a JSON number and "\"3\"" a JSON
            // string. For example, ("wanikani", "wk-sample-key", "6") gives
            // {"sources":[{"name":"wanikani","apiKey":"wk-sample-key","filter":6}]}, escaped after
            // kanji-import-settings#1/.
            var body = "{\"sources\":[{\"name\":\"" + source + "\",\"apiKey\":\"" + apiKey + "\",\"filter\":" + level + "}]}";
            return "kanji-import-settings#1/" + Uri.EscapeDataString(body);
        }

        /// <summary>A page script's call to /api/preferences/PATH, answered as the page reads it.</summary>
        static async Task<dynamic> CallAsync(string verb, string path)
        {
            var url = "satori://api/" + verb + "/preferences/" + path + (path.Contains("#") ? "" : "#1");
            return AppLayerTests.ReadResult(await SatoriProtocolHandler.HandleRestApiCallAsync(url));
        }

        /// <summary>The selected option, the checkbox state or the value of a Preferences page control.</summary>
        static string ShownValue(string html, string category)
        {
            // Finds the control by its preference-CATEGORY id and takes it up to the first
            // </select> or />; Singleline lets the match span lines. If no control matches, the
            // result is an empty string.
            var control = Regex.Match(html, "<(input|select)[^>]*id=\"preference-" + category + "\".*?(</select>|/>)", RegexOptions.Singleline).Value;
            // A select is read from its option marked selected.
            var selected = Regex.Match(control, "<option value=\"([^\"]*)\" selected=");
            if (selected.Success)
                return selected.Groups[1].Value;
            // A checkbox gives "True" or "False" from whether it is checked, matching stored
            // values such as True; any other input gives its value attribute.
            return control.Contains("type=\"checkbox\"") ? control.Contains("checked=").ToString() : Regex.Match(control, " value=\"([^\"]*)\"").Groups[1].Value;
        }

        #endregion
    }
}
