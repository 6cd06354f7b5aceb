/*
 * Exercises the mobile app layer in-process. Navigation URLs must parse back to the same page and
 * parameters. Simulated REST calls must reach a controller and answer with a page script. History
 * must drop a page that redirects when it is shown again. A status posted before its channel opens
 * must wait until the channel is opened. CreateApplicationAsync builds the application with the
 * same file manager, environment, logger and subscription manager that BrowserActivity uses, and
 * ReadResult unwraps the JSON that a REST answer script hands back to the page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Newtonsoft.Json;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.SatoriReader.Mobile.Engine;
using SatoriReaderMobile.Droid;
using Xunit;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.Tests.Mobile
{
    /// <summary>
    /// Tests in one xUnit collection run one at a time, so the process-wide environment variables
    /// set here and by the server fixture do not change under a running test.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class AppLayerTests
    {
        [Fact]
        public void NavigationUrlParsesBackToTheSamePageAndParameters()
        {
            // The values hold a space, a slash, '?', '&' and non-ASCII text, so the round trip
            // also tests encoding.
            var parameters = new Dictionary<string, string>
            {
                { PageParameters.ARTICLE_INSTANCE_CODE, "a b/c?d&e" },
                { PageParameters.SELECTED_SENTENCE_ID, "日本語" },
            };

            string url = SatoriProtocolHandler.GenerateSatoriProtocolNavigationUrl(PageIdentifier.Article, parameters);
            var reference = SatoriProtocolHandler.GetNavigationPageReference(url);

            Assert.True(SatoriProtocolHandler.IsNavigationCall(url));
            // No raw '&' may appear anywhere, neither the one inside the value nor one used as a
            // separator.
            Assert.DoesNotContain("&", url);
            Assert.Equal(PageIdentifier.Article, reference.Identifier);
            // xUnit compares the two dictionaries by their keys and values.
            Assert.Equal(parameters, reference.Parameters);
        }

        [Fact]
        public async Task RestCallsReachTheirControllerAndAnswerThePageScript()
        {
            await CreateApplicationAsync(signedIn: true);

            string put = await SatoriProtocolHandler.HandleRestApiCallAsync("satori://api/put/preferences/article-kanji/Knowledge#1");
            string get = await SatoriProtocolHandler.HandleRestApiCallAsync("satori://api/get/preferences/article-kanji#2");
            string unknown = await SatoriProtocolHandler.HandleRestApiCallAsync("satori://api/get/no-such-thing#3");

            Assert.True((bool)ReadResult(put).success);
            // The answer to request 2 must echo that id, quoted, before its 200 status.
            var answer = ReadResult(get, "\"2\"");
            Assert.True((bool)answer.success);
            Assert.Equal("Knowledge", (string)answer.result);
            // An unknown route still returns a script, and its body reports failure.
            Assert.False((bool)ReadResult(unknown).success);
        }

        [Fact]
        public async Task HistoryGoesBackAndDropsAPageThatRedirectsWhenShownAgain()
        {
            var application = await CreateApplicationAsync(signedIn: false);
            var history = NavigationManager.Main;
            // NavigationManager.Main is static and shared, so earlier entries are cleared first.
            await history.ClearAsync();
            await history.AddAsync(PageIdentifier.Welcome, null);
            await history.AddAsync(PageIdentifier.Synchronize, null);
            await history.AddAsync(PageIdentifier.SignIn, null);

            // Going back from SignIn, the top entry, lands on Synchronize, and the next line
            // checks that the saved current page matches.
            Assert.Equal(PageIdentifier.Synchronize, (await history.GoBackAsync()).PageIdentifier);
            Assert.Equal(PageIdentifier.Synchronize, (await history.GetSavedCurrentAsync()).PageIdentifier);

            // Shown again with no session, the Synchronize page sends the user to Welcome, and
            // its history entry goes.
            var current = history.Current;
            var content = await application.Content.RenderWebContent(current.PageIdentifier, current.Parameters);

            Assert.Equal(PageIdentifier.Welcome, content.PageIdentifier);
            Assert.Equal(PageIdentifier.Welcome, history.Current.PageIdentifier);
            Assert.False(history.CanGoBack);
        }

        [Fact]
        public async Task AStatusPostedBeforeItsChannelOpensReachesThePageOnceItOpens()
        {
            var channelID = Guid.NewGuid().ToString();
            var delivered = new List<string>();
            // StatusPosted is static, so the handler keeps only this test's channel.
            Action<StatusManager.Status> onPosted = s => { if (s.ChannelID == channelID) delivered.Add(StatusManager.GenerateWebClientNotificationScript(s)); };
            StatusManager.StatusPosted += onPosted;
            try
            {
                StatusManager.PostStatus(new StatusManager.Status(channelID, StatusManager.StatusCodes.DONE, "Synced."));
                // Nothing is delivered yet because the channel is not open.
                Assert.Empty(delivered);

                // Opening the channel through the REST route releases the status that was held for
                // it.
                await SatoriProtocolHandler.HandleRestApiCallAsync("satori://api/post/status/open-channel-requests/" + channelID + "#1");

                Assert.Equal("try { onStatusUpdate(\"done\", \"Synced.\", null); } catch (e) { }", Assert.Single(delivered));
            }
            finally
            {
                // The handler is removed even on failure, so it cannot collect statuses in later
                // tests.
                StatusManager.StatusPosted -= onPosted;
            }
        }

        /// <summary>
        /// The application as BrowserActivity makes it, on a fresh device storage folder (or, for
        /// sameDevice, the last one: the app started again); signed in means a session saved by an
        /// earlier run.
        /// </summary>
        public static async Task<SatoriReaderApplication> CreateApplicationAsync(bool signedIn, bool sameDevice = false)
        {
            // Each call gets a new temp storage folder unless sameDevice reuses the previous one.
            if (!sameDevice)
            {
                Environment.SetEnvironmentVariable("ANDROID_EXTERNAL_STORAGE", Path.Combine(Path.GetTempPath(), "satori-tests-" + Guid.NewGuid().ToString("N")));
            }
            var files = new AndroidSimpleFileManager(Application.Context);
            if (signedIn)
            {
                // The session expires a day after now, so it is still valid when the application
                // loads it.
                var session = new UserSession { UserID = "user-1", EmailAddress = "user@example.test", Token = "token", Expires = DateTimeOffset.UtcNow.AddDays(1) };
                await files.WriteAllTextAsync(JsonConvert.SerializeObject(session), "current.json", Constants.Directories.SESSIONS_DIRECTORY_NAME);
            }

            var environment = new AndroidEnvironment(Application.Context);
            // The logger is built from the file manager and build number before the application,
            // which receives it.
            var logger = await AndroidLogger.CreateAsync(files, environment.BuildNumber);
            return await SatoriReaderApplication.CreateAsync(files, environment, new AndroidSubscriptionManager(logger), logger);
        }

        /// <summary>
        /// The script's ajax answer: the JSON text handed to the page, parsed as the page does.
        /// </summary>
        public static dynamic ReadResult(string script, string requestID = null)
        {
            var prefix = "AjaxHelper.onSimulatedRestCallComplete(";
            // The prefix is searched for, so text before the call is skipped.
            var arguments = script.Substring(script.IndexOf(prefix) + prefix.Length);
            if (requestID != null)
            {
                Assert.StartsWith(requestID + ", 200, ", arguments);
            }

            // The 7 characters of ", 200, " are skipped. For `"2", 200, "{\"success\":true}"); }`
            // this leaves `"{\"success\":true}"` once the next line trims at the last "); }".
            var responseText = arguments.Substring(arguments.IndexOf(", 200, ") + 7);
            responseText = responseText.Substring(0, responseText.LastIndexOf("); }"));
            // The response is a JSON string literal, so it is parsed twice: first to the string
            // `{"success":true}`, then to a dynamic object.
            return JsonConvert.DeserializeObject(JsonConvert.DeserializeObject<string>(responseText));
        }
    }
}
