/*
 * Exercises the app's support paths through launched activities, their web views and the local
 * API. These paths are log upload and clearing, the error page, modal content in its own activity,
 * links that leave the app, back navigation with scroll positions, status calls, the developer
 * pages, and the page restored after a restart. LaunchAsync records each activity it starts so
 * that DisposeAsync can pause, stop and destroy any that are still alive. InitializeAsync points
 * the server prefix at the fixture before each test. In the back test, page changes go through
 * ShowAsync, which waits for the new page and sends the loaded call the page's script would send.
 * Uploaded logs are read back per user id from the server's saved state file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Newtonsoft.Json;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.SatoriReader.StandInServer;
using QuaviLio.Tests.Android;
using QuaviLio.Tests.Mobile;
using QuaviLio.Tests.Server;
using SatoriReaderMobile.Droid;
using Xunit;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using P = QuaviLio.SatoriReader.Mobile.PageParameters;

namespace QuaviLio.Tests.Jobs
{
    /// <summary>
    /// The support jobs: logs, the error page, modal web content, outside links, status calls,
    /// back with scroll positions, the developer pages and the page reopened after a restart.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class SupportTests : IAsyncLifetime
    {
        /// <summary>
        /// A page's script makes this protocol call once the page has loaded; the tests send it on
        /// the page's behalf.
        /// </summary>
        static readonly string LOADED_URL = "satori://loaded";
        /// <summary>
        /// The server files logs under this user id when no one is signed in.
        /// </summary>
        static readonly string UNSPECIFIED_USER = "unspecified";
        /// <summary>
        /// Content marker of the anonymous Welcome page; finding it shows that the web view stayed
        /// on Welcome.
        /// </summary>
        static readonly string WELCOME_MARK = "welcome-anonymous-content";

        readonly StandInServerFixture server;
        readonly List<Activity> activities = new List<Activity>();

        public SupportTests(StandInServerFixture server)
        {
            this.server = server;
        }

        public Task InitializeAsync()
        {
            this.server.PointAtServer();
            return Task.CompletedTask;
        }

        public Task DisposeAsync()
        {
            // Activities the test already destroyed are skipped; the rest go through pause, stop
            // and destroy in that order.
            foreach (var activity in this.activities.Where(a => !a.IsDestroyed))
            {
                activity.PerformPause();
                activity.PerformStop();
                activity.PerformDestroy();
            }
            return Task.CompletedTask;
        }

        #region Logs and the error page

        [Fact]
        public async Task LogsPageShowsAnAppendedEntryAndTheErrorPagesSendLogsUploadsTheLogBeforeClear()
        {
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: true);
            var marker = Guid.NewGuid().ToString("N");
            // Severity "0" shows as ERROR on the Logs page, and the random marker lets the test
            // find this entry in the uploaded log.
            var entry = JsonConvert.SerializeObject(new { severity = "0", componentName = "PageScript", message = marker });
            Assert.True((bool)(await CatalogueTests.ApiAsync("post", "logs", entry)).success);

            Assert.Contains("PageScript [ERROR]", (await application.Content.RenderWebContent(PageIdentifier.Logs)).Html);
            // An unknown article code makes rendering fail, so the error page comes back and the
            // failure is written to the log.
            var error = await application.Content.RenderWebContent(PageIdentifier.Article, new Dictionary<string, string> { { P.ARTICLE_INSTANCE_CODE, "no-such-article" } });
            Assert.Equal(PageIdentifier.ErrorInvalid, error.PageIdentifier);
            Assert.Contains("ajax.send(\"POST\", \"/api/logs\", null,", error.Html);

            // A post to logs with no body uploads the log. The signed-in user's uploads are filed
            // under "user-1", and the last upload holds both the marker and the render failure.
            var sent = await CatalogueTests.ApiAsync("post", "logs");
            Assert.Equal("Successfully sent logs to developer. You may now clear logs (recommended).", (string)sent.message);
            var uploaded = this.ClientLogs("user-1").Last();
            Assert.Contains(marker, uploaded);
            Assert.Contains("Could not render page: [Article] with parameters: [articleInstanceCode: no-such-article]", uploaded);

            // The delete clears the log, so afterwards neither the log text nor the Logs page
            // shows the marker.
            Assert.True((bool)(await CatalogueTests.ApiAsync("delete", "logs")).success);
            Assert.DoesNotContain(marker, await application.Engine.Logger.ReadAllText());
            Assert.DoesNotContain(marker, (await application.Content.RenderWebContent(PageIdentifier.Logs)).Html);
        }

        [Fact]
        public async Task ALogOverHalfAMillionCharactersIsUploadedInChunksAndAnEmptyOneAsOneEmptyChunk()
        {
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            // The log holds 1,100,000 characters plus the entry's own prefix. It is uploaded as
            // two chunks of 500,000 and a third chunk with the remaining 100,000 and more, and the
            // three chunks joined equal the whole log.
            await application.Engine.Logger.LogInfoAsync("SupportTests", new string('x', 1_100_000));
            // Anonymous uploads from other tests share this user id, so earlier uploads are
            // counted and skipped to take only this test's chunks.
            int before = this.ClientLogs(UNSPECIFIED_USER).Count;

            Assert.True((bool)(await CatalogueTests.ApiAsync("post", "logs")).success);
            var chunks = this.ClientLogs(UNSPECIFIED_USER).Skip(before).ToList();
            Assert.Equal(new[] { 500_000, 500_000 }, chunks.Take(2).Select(c => c.Length));
            Assert.Equal(3, chunks.Count);
            Assert.Equal(await application.Engine.Logger.ReadAllText(), string.Concat(chunks));

            // An empty log still uploads, as a single empty string.
            await application.Engine.Logger.ClearAsync();
            Assert.True((bool)(await CatalogueTests.ApiAsync("post", "logs")).success);
            Assert.Equal("", this.ClientLogs(UNSPECIFIED_USER).Last());
        }

        #endregion

        #region Modal web content and outside links

        [Fact]
        public async Task ModalWebContentOpensInItsOwnActivityWithTheMarkedPartAndItsOwnHistoryAndCloses()
        {
            // LaunchAsync gives a fresh app and an empty main history, so the main activity opens
            // on Welcome.
            var main = await this.LaunchAsync(new Intent(Application.Context, typeof(BrowserActivity)));
            var help = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.ModalWebContent, P.MODAL_WEB_CONTENT_URL_ENCODED_URL, HtmlRenderHelpers.UrlEncode("/help"));
            // The count is taken before the tap so the wait below can detect the intent the tap
            // starts.
            int started = Device.StartedActivities.Count;

            WebViewOf(main).TapLink(help);
            BrowserActivityTests.WaitFor(() => Device.StartedActivities.Count > started);
            var intent = Device.StartedActivities.Last();
            Assert.Equal(typeof(ModalBrowserActivity).FullName, intent.Component.ClassName);
            // The modal intent is not the main activity, so LaunchAsync creates no new app and the
            // modal runs in the main one's app.
            var modal = await this.LaunchAsync(intent);
            var webView = WebViewOf(modal);
            Assert.Contains("new AjaxHelper().send(\"get\", \"/api/modal-web-content/%2fhelp\"", webView.Html);

            // The page's own script would make this API call. The #1 suffix is the request id, and
            // the answer is read back under "1".
            webView.CallJavascriptInterface("SatoriReaderJavaScriptInterface", "HandleSatoriProtocolCall", "satori://api/get/modal-web-content/%2fhelp#1");
            BrowserActivityTests.WaitFor(() => webView.EvaluatedScripts.Any());
            string content = AppLayerTests.ReadResult(webView.EvaluatedScripts.Last(), "\"1\"").result;
            // The modal shows only the page's content, without the header or the mobile-content
            // wrapper.
            Assert.StartsWith("\n<h1>Help</h1>", content);
            Assert.DoesNotContain("<header>", content);
            Assert.DoesNotContain("mobile-content", content);

            // A page opened in the modal goes on the modal's history, not the main one.
            webView.TapLink(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Logs));
            BrowserActivityTests.WaitFor(() => webView.Html.Contains("<h1>Logs</h1>"));
            // The main history still shows Welcome while the modal shows Logs.
            Assert.Equal(PageIdentifier.Welcome, NavigationManager.Main.Current.PageIdentifier);
            // Back is pressed more than half a second after the last navigation, as ShowAsync's
            // rule for a further navigation requires.
            await Task.Delay(600);
            // Back returns to the help content inside the modal instead of closing it.
            modal.PerformBackPressed();
            BrowserActivityTests.WaitFor(() => webView.Html.Contains("/api/modal-web-content/%2fhelp"));
            Assert.DoesNotContain(modal, Device.FinishedActivities);

            // Dismissing finishes the modal. A second modal has no history of its own, so the
            // first back closes it, and the main activity is never finished.
            webView.CallJavascriptInterface("SatoriReaderJavaScriptInterface", "HandleSatoriProtocolCall", "satori://dismiss-modal");
            Assert.Contains(modal, Device.FinishedActivities);
            var second = await this.LaunchAsync(intent);
            second.PerformBackPressed();
            Assert.Contains(second, Device.FinishedActivities);
            Assert.DoesNotContain(main, Device.FinishedActivities);
        }

        [Fact]
        public async Task OutsideLinksGoToTheBrowserTheMailAppAndTheStore()
        {
            var webView = WebViewOf(await this.LaunchAsync(new Intent(Application.Context, typeof(BrowserActivity))));

            // One link of each outside kind: a web address, a mail address and the store's rate
            // scheme.
            var links = new[] { "https://example.org/a?b=c", "mailto:Help@Example.org", "rate://" };
            var intents = links.Select(link =>
            {
                // Each tap is checked as handled, and its intent is read at once, before the next
                // tap starts another.
                Assert.True(webView.TapLink(link));
                return Device.StartedActivities.Last();
            }).ToList();

            Assert.Equal((Intent.ActionView, "https://example.org/a?b=c"), (intents[0].Action, intents[0].Data.ToString()));
            // The mail link becomes a send intent with the app's feedback subject rather than a
            // view of the mailto address.
            Assert.Equal((Intent.ActionSend, "text/plain", "Question / feedback about Satori Reader"), (intents[1].Action, intents[1].Type, intents[1].GetStringExtra(Intent.ExtraSubject)));
            Assert.Equal((Intent.ActionView, "com.android.vending"), (intents[2].Action, intents[2].Package));
            Assert.StartsWith("https://play.google.com/store/apps/details?id=", intents[2].Data.ToString());
            // After all three taps, the web view is still on Welcome.
            Assert.Contains(WELCOME_MARK, webView.Html);
        }

        #endregion

        #region Back

        [Fact]
        public async Task BackRestoresEachPagesParametersAndScrollAndTheExitDialogCancelStays()
        {
            var logs = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Logs);
            var start = new Intent(Application.Context, typeof(BrowserActivity));
            // The first page is Logs, passed in on the intent as a protocol URL.
            start.PutExtra(BrowserActivity.INTENT_SATORI_PROTOCOL_URL, logs);
            var activity = await this.LaunchAsync(start, signedIn: true);
            var webView = WebViewOf(activity);
            // A scroll position is set before each navigation, so each page's saved position can
            // be checked on back.
            webView.ScrollY = 300;

            var thankYou = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SignUpThankYou, P.EMAIL_ADDRESS, "ame@mail.example");
            await ShowAsync(webView, () => webView.TapLink(thankYou), "ame@mail.example");
            webView.ScrollY = 120;
            var broken = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, P.ARTICLE_INSTANCE_CODE, "no-such-article");
            // The broken article link lands on the error page, recognised by its send-logs text.
            await ShowAsync(webView, () => webView.TapLink(broken), "Send Logs to Developer");
            await ShowAsync(webView, () => webView.TapLink(logs), "<h1>Logs</h1>");

            // Logs (scrolled to 300), the thank-you page for one address (120), the error page and
            // Logs again: back walks the same pages in reverse.
            await ShowAsync(webView, activity.PerformBackPressed, "Send Logs to Developer");
            Assert.Equal(PageIdentifier.ErrorInvalid, NavigationManager.Main.Current.PageIdentifier);
            await ShowAsync(webView, activity.PerformBackPressed, "ame@mail.example");
            Assert.Equal(120, webView.ScrollY);
            await ShowAsync(webView, activity.PerformBackPressed, "<h1>Logs</h1>");
            Assert.Equal(300, webView.ScrollY);

            // Back on the first page asks before leaving. Negative cancels, so the activity stays
            // and Logs is still shown.
            activity.PerformBackPressed();
            BrowserActivityTests.WaitFor(() => Device.ShownDialogs.LastOrDefault()?.IsShowing == true);
            Device.ShownDialogs.Last().PressButton(DialogButtonType.Negative);
            Assert.DoesNotContain(activity, Device.FinishedActivities);
            Assert.Contains("<h1>Logs</h1>", webView.Html);
        }

        #endregion

        #region Status calls

        [Fact]
        public async Task StatusCallsAnswerAsTheirControllersSay()
        {
            var slotID = Guid.NewGuid().ToString();
            // The status is posted straight to the manager, so the GET below finds it under this
            // slot.
            PollableStatusManager.PostStatus(new PollableStatus { SlotID = slotID, Code = StatusManager.StatusCodes.IN_PROGRESS, Message = "Half way." });

            var polled = await CatalogueTests.ApiAsync("get", "pollable-status/" + slotID);
            // An unknown slot succeeds with a null result rather than an error.
            var unknown = await CatalogueTests.ApiAsync("get", "pollable-status/no-such-slot");
            var opened = await CatalogueTests.ApiAsync("post", "status/open-channel-requests/" + slotID);
            // Only post opens a channel; a get is answered with an error message.
            var wrongVerb = await CatalogueTests.ApiAsync("get", "status/open-channel-requests/" + slotID);

            // The IN_PROGRESS code is reported to the page as "in-progress".
            Assert.Equal(("in-progress", "Half way."), ((string)polled.result.code, (string)polled.result.message));
            Assert.True((bool)unknown.success);
            Assert.Null((object)unknown.result.Value);
            Assert.Equal("Successfully opened channel ID: " + slotID, (string)opened.message);
            Assert.Equal("Unexpected verb: get", (string)wrongVerb.message);
        }

        #endregion

        #region Developer pages and restart

        [Fact]
        public async Task DeveloperPagesAndTheAppReturningAfterItsFirstSyncToThePageItShowedBeforeQuit()
        {
            // The user is synced with all content, so the content directory has files to delete.
            var (application, _, _) = await new CatalogueTests(this.server).StartSyncedUserAsync("All");
            var content = await CatalogueTests.ListAsync(application.Engine, Constants.Directories.CONTENT_DIRECTORY_NAME);
            Assert.NotEmpty(content);

            // At 100 percent every resource file is deleted, which leaves the content directory
            // empty.
            Assert.Contains("(100%)", (await application.Content.RenderWebContent(PageIdentifier.DeveloperDeleteRandomResources, new Dictionary<string, string> { { P.DEVELOPER_DELETE_RANDOM_RESOURCES_PERCENTAGE, "100" } })).Html);
            Assert.Empty(await CatalogueTests.ListAsync(application.Engine, Constants.Directories.CONTENT_DIRECTORY_NAME));
            Assert.Equal(PageIdentifier.BrowserAdHocTesting, (await application.Content.RenderWebContent(PageIdentifier.BrowserAdHocTesting)).PageIdentifier);
            var adHoc = await CatalogueTests.ApiAsync("get", "adhoctesting");
            Assert.Equal((true, "Hi there."), ((bool)adHoc.success, (string)adHoc.message));

            // The page showing at quit stays saved on the device. A new process starts with an empty
            // history: it is emptied while another app is current (whose store takes the clear),
            // then the app starts again on the first one's files.
            var detail = new Dictionary<string, string> { { P.ARTICLE_SERIES_CODE, "hibi" } };
            // SeriesDetail for one series becomes the current main page and is saved on the
            // device.
            await NavigationManager.Main.AddAsync(PageIdentifier.SeriesDetail, detail);
            application.Engine.SyncManager.BackgroundSyncEnabled = false;
            // The first app's storage location is kept, because creating the next app changes this
            // variable.
            var device = Environment.GetEnvironmentVariable("ANDROID_EXTERNAL_STORAGE");
            await AppLayerTests.CreateApplicationAsync(signedIn: false);
            // The main history is cleared while the other app is current, so the first app's saved
            // page survives in its files.
            await NavigationManager.Main.ClearAsync();
            Environment.SetEnvironmentVariable("ANDROID_EXTERNAL_STORAGE", device);
            // sameDevice starts a new app on the first app's storage, with an empty history in
            // memory.
            var restarted = await AppLayerTests.CreateApplicationAsync(signedIn: false, sameDevice: true);

            var (html, statuses) = await CatalogueTests.ShowSynchronizePageAsync(restarted);
            Assert.Equal(StatusManager.StatusCodes.DONE, statuses.Last().Code);
            // The restarted app's sync downloads the content again, so the list matches the one
            // taken before the deletion.
            Assert.Equal(content, await CatalogueTests.ListAsync(restarted.Engine, Constants.Directories.CONTENT_DIRECTORY_NAME));
            // The page the script navigates to on done is read from the Synchronize page;
            // rendering it shows the saved SeriesDetail with its series code.
            var next = Regex.Match(html, @"if \(code == ""done""\) \{\s*// Ready to get out of here.\s*setTimeout\(function \(\) \{ NavigationHelper\.navigate\(""([^""]+)""").Groups[1].Value;
            var shown = await restarted.Content.RenderWebContent(next);
            Assert.Equal(PageIdentifier.SeriesDetail, shown.PageIdentifier);
            Assert.Equal("hibi", shown.Parameters[P.ARTICLE_SERIES_CODE]);
            restarted.Engine.SyncManager.BackgroundSyncEnabled = false;
        }

        #endregion

        #region Helpers

        static WebView WebViewOf(Activity activity)
        {
            return activity.FindViewById<WebView>(Resource.Id.web_view);
        }

        /// <summary>
        /// Starts the activity as the device does (the main one on a fresh app with an empty main
        /// history) and tells its first page it has loaded.
        /// </summary>
        async Task<Activity> LaunchAsync(Intent intent, bool signedIn = false)
        {
            // Only the main activity gets a new app and an empty history; a modal runs in whatever
            // app is current.
            if (intent.Component.ClassName == typeof(BrowserActivity).FullName)
            {
                await AppLayerTests.CreateApplicationAsync(signedIn);
                await NavigationManager.Main.ClearAsync();
            }
            var activity = Activity.Launch(intent);
            this.activities.Add(activity);
            var webView = WebViewOf(activity);
            // Waits for the first HTML before sending the loaded call that the page would send.
            BrowserActivityTests.WaitFor(() => webView.Html != null);
            webView.CallJavascriptInterface("SatoriReaderJavaScriptInterface", "HandleSatoriProtocolCall", LOADED_URL);
            // Lets the main thread finish the work the loaded call queued before the test goes on.
            Looper.MainLooper.WaitUntilIdle(TimeSpan.FromSeconds(30));
            return activity;
        }

        /// <summary>
        /// Runs the action, waits for the page holding the mark and tells it it has loaded, as its
        /// script would; a further navigation must come over half a second later.
        /// </summary>
        internal static async Task ShowAsync(WebView webView, Action action, string mark)
        {
            // Waits half a second plus a margin since the last navigation, which a further
            // navigation needs.
            await Task.Delay(600);
            var before = webView.Html;
            action();
            // Reference inequality catches a new page even when its HTML text matches the old one,
            // and the mark confirms it is the expected page.
            BrowserActivityTests.WaitFor(() => !ReferenceEquals(webView.Html, before) && webView.Html.Contains(mark));
            webView.CallJavascriptInterface("SatoriReaderJavaScriptInterface", "HandleSatoriProtocolCall", LOADED_URL);
            Looper.MainLooper.WaitUntilIdle(TimeSpan.FromSeconds(30));
        }

        List<string> ClientLogs(string userID)
        {
            // The state file is read again on each call, so uploads made since the last read are
            // included; an unknown user gives an empty list.
            var logs = ServerState.Load(this.server.StateFile).ClientLogs;
            return logs.ContainsKey(userID) ? logs[userID] : new List<string>();
        }

        #endregion
    }
}
