/*
 * Runs the catalogue side of the app end to end against the server fixture. Each test signs up a
 * fresh user, picks a device download setting and drives the Synchronize page until its sync posts
 * a final status. It then renders pages and makes page-script API calls to check what the sync put
 * on the device and what the pages show. StartSyncedUserAsync, ShowSynchronizePageAsync,
 * RenderAsync, ApiAsync and ListAsync form the shared path, and ApiAsync acts for whichever user
 * the app has signed in. Tests touch static state (NavigationManager.Main,
 * StatusManager.StatusPosted, SATORI_SERVER_URL_PREFIX), and each test turns its app's background
 * sync off before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Tests.Mobile;
using QuaviLio.Tests.Server;
using Xunit;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using P = QuaviLio.SatoriReader.Mobile.PageParameters;

namespace QuaviLio.Tests.Jobs
{
    /// <summary>
    /// The catalogue jobs: synchronize, what a sync downloads, series, series detail, release
    /// schedule, dashboard and favourites across devices.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class CatalogueTests
    {
        /// <summary>
        /// One password serves every account these tests sign up, since each account gets a new
        /// email address.
        /// </summary>
        static readonly string PASSWORD = "kasa-to-ame";
        /// <summary>
        /// Forces the article hierarchy part of a sync, so a sync run right after a preference
        /// change or bookmark also brings the device's files in line with it.
        /// </summary>
        static readonly SyncManagerSyncOptions HIERARCHY_SYNC = new SyncManagerSyncOptions { ForceArticleHierarchySync = true };

        /// <summary>
        /// Fixture shared by the collection; PointAtServer sets SATORI_SERVER_URL_PREFIX back to it
        /// after a test has pointed the app elsewhere.
        /// </summary>
        readonly StandInServerFixture server;

        /// <summary>
        /// xUnit supplies the collection's fixture through this constructor.
        /// </summary>
        public CatalogueTests(StandInServerFixture server)
        {
            this.server = server;
        }

        #region Synchronize

        [Fact]
        public async Task SynchronizePageShowsEachStepAndAtTheEndSendsTheUserToSeries()
        {
            // The statuses come back in the order they were posted to the page's own channel,
            // ending with the first status that is not an in-progress code.
            var (application, html, statuses) = await this.StartSyncedUserAsync("FavoritesAndBookmarks");

            // The first status posted is the session refresh, before any content is fetched.
            Assert.Equal("Refreshing user session...", statuses.First().Message);
            Assert.Contains(statuses, s => s.Code == StatusManager.StatusCodes.SYNC_IN_PROGRESS && s.Message == "Retrieving content manifest...");
            Assert.Equal(StatusManager.StatusCodes.DONE, statuses.Last().Code);
            Assert.Equal("Finished sync successfully.", statuses.Last().Message);
            // The finished page redirects by script after 1000 ms, so the check is on the exact
            // setTimeout line carrying the Series navigation URL.
            var series = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series);
            Assert.Contains("setTimeout(function () { NavigationHelper.navigate(\"" + series + "\"); }, 1000);", html);
            // A completed Synchronize page leaves background sync on, which is why the test
            // switches it off at the end.
            Assert.True(application.Engine.SyncManager.BackgroundSyncEnabled);

            // A pending Subscribe target is where an unpaid user goes instead.
            NavigationManager.Main.Target = new PageReference(PageIdentifier.Subscribe);
            // Shown a second time with a Subscribe target pending on the static
            // NavigationManager.Main, the redirect goes to that target rather than to Series.
            var (again, _) = await ShowSynchronizePageAsync(application);
            Assert.Contains("NavigationHelper.navigate(\"" + HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Subscribe) + "\"); }, 1000);", again);
            // Clears the target so later tests that render pages are not sent to Subscribe.
            await NavigationManager.Main.ClearAsync();
            application.Engine.SyncManager.BackgroundSyncEnabled = false;
        }

        [Fact]
        public async Task SynchronizePageAsksForTheDownloadSettingFirstAndWithTheServerDownEndsWithTheError()
        {
            // The app is created signed in but with no download setting on the device.
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: true);
            // Asking for Synchronize without a download setting lands on DeviceSettings instead.
            Assert.Equal(PageIdentifier.DeviceSettings, (await application.Content.RenderWebContent(PageIdentifier.Synchronize)).PageIdentifier);
            // With a setting stored, Synchronize can render and start its sync.
            Assert.True((bool)(await ApiAsync("put", "preferences/device-download-setting/None")).success);

            // A loopback address where the sync's server calls fail, so the page has to end with
            // the error status.
            Environment.SetEnvironmentVariable("SATORI_SERVER_URL_PREFIX", "http://127.0.0.1:1");
            try
            {
                // The helper stops waiting at the ERROR status just as it would at DONE, since any
                // code other than the two in-progress codes counts as final.
                var (html, statuses) = await ShowSynchronizePageAsync(application);

                Assert.Equal(StatusManager.StatusCodes.ERROR, statuses.Last().Code);
                Assert.Equal("Could not sync your user data.", statuses.Last().Message);
            }
            finally
            {
                // The finally block restores the server URL even when an assertion fails, so later
                // tests in the collection do not inherit the failing address.
                application.Engine.SyncManager.BackgroundSyncEnabled = false;
                this.server.PointAtServer();
            }
        }

        #endregion

        #region Downloads

        [Fact]
        public async Task ASyncDownloadsWhatTheDownloadSettingAsksForAndOnlyWhatTheUserMayOpen()
        {
            // With FavoritesAndBookmarks and a new user, the first sync has no bookmarks or
            // favourites to fetch episodes for.
            var (application, _, _) = await this.StartSyncedUserAsync("FavoritesAndBookmarks");
            var engine = application.Engine;
            // Background sync off, so between checks only the explicit SyncAsync calls change the
            // device's directories.
            application.Engine.SyncManager.BackgroundSyncEnabled = false;

            // Favourites and bookmarks: series art and each series' first episode picture only.
            Assert.Equal(new[] { "hibi-1.svg", "hibi-1x1.svg", "hibi-2x1.svg", "hibi-4x1.svg", "hibi-6x1.svg", "tabi-1.svg", "tabi-1x1.svg", "tabi-2x1.svg", "tabi-4x1.svg", "tabi-6x1.svg" }, await ListAsync(engine, Constants.Directories.IMAGES_DIRECTORY_NAME));
            // Nothing is bookmarked yet, so no episode text is on the device.
            Assert.Empty(await ListAsync(engine, Constants.Directories.CONTENT_DIRECTORY_NAME));

            // A bookmark brings that episode's text, audio and picture.
            Assert.True((bool)(await ApiAsync("put", "preferences/bookmarked-articles/add/hibi-2-a")).success);
            // Syncs so the new bookmark is acted on right away.
            await StandInServerFixture.SyncAsync(engine, HIERARCHY_SYNC);
            Assert.Equal(new[] { "hibi-2-a.json" }, await ListAsync(engine, Constants.Directories.CONTENT_DIRECTORY_NAME));
            Assert.Equal(new[] { "hibi-2-a.wav" }, await ListAsync(engine, Constants.Directories.AUDIO_DIRECTORY_NAME));
            // The bookmarked episode's set picture joins the series art already there.
            Assert.Contains("hibi-2.svg", await ListAsync(engine, Constants.Directories.IMAGES_DIRECTORY_NAME));

            // All: every episode the user may open; the paid one stays on the server, and a copy of
            // it found on the device is removed.
            Assert.True((bool)(await ApiAsync("put", "preferences/device-download-setting/All")).success);
            // Writes a minimal file under the name of the episode the user may not open, so the
            // next sync has a device copy of it to remove.
            await engine.FileManager.WriteAllTextAsync("{}", "tabi-1-a.json", Constants.Directories.CONTENT_DIRECTORY_NAME);
            await StandInServerFixture.SyncAsync(engine, HIERARCHY_SYNC);
            // Both hibi episodes are now present and the planted tabi-1-a file is gone.
            Assert.Equal(new[] { "hibi-1-a.json", "hibi-2-a.json" }, await ListAsync(engine, Constants.Directories.CONTENT_DIRECTORY_NAME));
            Assert.Equal(new[] { "hibi-1-a.wav", "hibi-2-a.wav" }, await ListAsync(engine, Constants.Directories.AUDIO_DIRECTORY_NAME));

            // None keeps what is there, until a clean-up is asked for.
            Assert.True((bool)(await ApiAsync("put", "preferences/device-download-setting/None")).success);
            await StandInServerFixture.SyncAsync(engine, HIERARCHY_SYNC);
            // Switching to None removes nothing: the two episodes from the All sync remain.
            Assert.Equal(2, (await ListAsync(engine, Constants.Directories.CONTENT_DIRECTORY_NAME)).Length);
            // A purge request stored as a device preference makes the next sync delete the
            // optional files.
            Assert.True((bool)(await ApiAsync("put", "preferences/device-optional-file-purge-requested/true")).success);
            await StandInServerFixture.SyncAsync(engine, HIERARCHY_SYNC);
            // Both the text and the audio directories are empty after the purge.
            Assert.Empty(await ListAsync(engine, Constants.Directories.CONTENT_DIRECTORY_NAME));
            Assert.Empty(await ListAsync(engine, Constants.Directories.AUDIO_DIRECTORY_NAME));
        }

        #endregion

        #region Series

        [Fact]
        public async Task SeriesPageShowsTheSeriesGroupedAsAskedWithReadStatusAndTheBannerWhenAsked()
        {
            // With None nothing is downloaded, so the Series page is built from the synced
            // hierarchy alone.
            var (application, _, _) = await this.StartSyncedUserAsync("None");
            application.Engine.SyncManager.BackgroundSyncEnabled = false;

            // RenderAsync fails the test if the page was redirected, so the HTML is the Series
            // page itself.
            string plain = await RenderAsync(application, PageIdentifier.Series);
            // Without grouping, hibi's tile comes before tabi's.
            Assert.True(plain.IndexOf("series-hibi") < plain.IndexOf("series-tabi"));
            Assert.DoesNotContain("series-group-header", plain);
            Assert.DoesNotContain("new-subscription-banner", plain);
            // Two tiles, each with an unread mark, one per series.
            Assert.Equal(2, Regex.Matches(plain, "tile-unread-indicator").Count);

            // Both hibi episodes read: its tile loses the unread mark.
            foreach (var code in new[] { "hibi-1-a", "hibi-2-a" })
            {
                // ApiAsync escapes the JSON body into the URL after the call's path.
                Assert.True((bool)(await ApiAsync("put", "articles/" + code + "/status", "{\"type\":\"read-state\",\"value\":\"2\"}")).success);
            }
            // RenderAsync pairs the arguments in order: GROUP_SERIES_BY is Difficulty and
            // IS_NEW_SUBSCRIPTION is true.
            string grouped = await RenderAsync(application, PageIdentifier.Series, P.GROUP_SERIES_BY, "Difficulty", P.IS_NEW_SUBSCRIPTION, "true");
            // Group headers are captured in page order, so this also checks the order of the
            // groups.
            Assert.Equal(new[] { "Easier", "Intermediate" }, Regex.Matches(grouped, "series-group-header\">([^<]+)<").Select(m => m.Groups[1].Value));
            Assert.Contains("id=\"new-subscription-banner\"", grouped);
            // Only tabi's tile keeps its unread mark.
            Assert.Single(Regex.Matches(grouped, "tile-unread-indicator"));

            // The release schedule lists the ongoing series with its schedule.
            string schedule = await RenderAsync(application, PageIdentifier.ReleaseSchedule);
            Assert.Contains("Monthly", schedule);
            // hibi appears as a link to its detail page; tabi has no link, so it is not listed.
            Assert.Contains(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SeriesDetail, P.ARTICLE_SERIES_CODE, "hibi"), schedule);
            Assert.DoesNotContain(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SeriesDetail, P.ARTICLE_SERIES_CODE, "tabi"), schedule);
        }

        [Fact]
        public async Task SeriesDetailShowsTheEpisodesWithPicturesReadStateAndTheFavouriteToggle()
        {
            // Only the first episode's picture is downloaded under FavoritesAndBookmarks, which
            // leaves hibi-2's picture missing for the fetch below.
            var (application, _, _) = await this.StartSyncedUserAsync("FavoritesAndBookmarks");
            var engine = application.Engine;
            engine.SyncManager.BackgroundSyncEnabled = false;
            // Marks hibi-1-a so the detail page shows one completed and one unread episode.
            Assert.True((bool)(await ApiAsync("put", "articles/hibi-1-a/status", "{\"type\":\"read-state\",\"value\":\"2\"}")).success);

            string html = await RenderAsync(application, PageIdentifier.SeriesDetail, P.ARTICLE_SERIES_CODE, "hibi");
            // Checks the order in which the two strings appear on the detail page.
            Assert.True(html.IndexOf("雨の朝") < html.IndexOf("公園で"));
            // The downloaded picture is referenced by its full local path.
            Assert.Contains("src=\"" + HtmlRenderHelpers.GetFullExternalImagePath("hibi-1.svg") + "\"", html);
            // The missing picture is left as a set code on the element for the page's script to
            // ask about.
            Assert.Contains("data-article-set-code=\"hibi-2\"", html);
            Assert.Contains("Completed", html);
            Assert.Contains("Unread", html);
            // Not yet a favourite, so the toggle reads Favorite.
            Assert.Contains(">Favorite<", html);

            // The page asks for the missing picture, which is then fetched to the device.
            var image = await ApiAsync("get", "urls/images/set/hibi-2");
            Assert.True((bool)image.success);
            Assert.Equal(HtmlRenderHelpers.GetFullExternalImagePath("hibi-2.svg"), (string)image.result);
            Assert.True(File.Exists((string)image.result));

            Assert.True((bool)(await ApiAsync("put", "preferences/favorite-series/add/hibi")).success);
            // After adding, the toggle reads Favorited, and after removing it reads Favorite
            // again.
            Assert.Contains(">Favorited<", await RenderAsync(application, PageIdentifier.SeriesDetail, P.ARTICLE_SERIES_CODE, "hibi"));
            Assert.True((bool)(await ApiAsync("put", "preferences/favorite-series/remove/hibi")).success);
            Assert.Contains(">Favorite<", await RenderAsync(application, PageIdentifier.SeriesDetail, P.ARTICLE_SERIES_CODE, "hibi"));
            // An unknown series code is refused with success false.
            Assert.False((bool)(await ApiAsync("put", "preferences/favorite-series/add/no-such-series")).success);
        }

        #endregion

        #region Dashboard

        [Fact]
        public async Task DashboardShowsRecentArticlesActivityScoresAndTheCurrentPromotion()
        {
            // None keeps the episodes off the device, but the article can still be rendered from
            // the server.
            var (application, _, _) = await this.StartSyncedUserAsync("None");
            application.Engine.SyncManager.BackgroundSyncEnabled = false;
            // Opening the article and then setting its read state give the dashboard a recent
            // article and an activity entry for today.
            await RenderAsync(application, PageIdentifier.Article, P.ARTICLE_INSTANCE_CODE, "hibi-2-a");
            Assert.True((bool)(await ApiAsync("put", "articles/hibi-2-a/status", "{\"type\":\"read-state\",\"value\":\"1\"}")).success);

            string html = await RenderAsync(application, PageIdentifier.Dashboard);

            Assert.Contains("公園で", html);
            // The date is the local date in yyyy-MM-dd form, and [^\]]* keeps the match inside the
            // activityScores array.
            var today = DateTime.Now.ToString("yyyy-MM-dd");
            Assert.Matches("var activityScores = \\[\\{[^\\]]*\"" + today + "\"", html);
            // The newly signed-up user is shown the promotion block with its subscribe call to
            // action.
            Assert.Contains("<div class=\"promotion-primary-call-to-action\">", html);
            Assert.Contains("Subscribe for full access", html);
        }

        #endregion

        #region Favourites across devices

        [Fact]
        public async Task AFavouriteAndABookmarkMadeOnOneDeviceReachTheOtherAfterBothSync()
        {
            // The other device is an engine of its own, made before this one's app.
            var other = await this.server.CreateEngineAsync();
            // The other device signs up the account, so this app only has to log in to it.
            var email = AccountsTests.NewEmailAddress();
            await this.server.SignUpAndVerifyAsync(other, email, PASSWORD);
            // Kept to read the other engine's data store for the same user later.
            var userID = other.UserManager.CurrentUserSession.UserID;
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(other, HIERARCHY_SYNC)).Status);

            // Created signed out, then navigation is cleared so no target from an earlier test
            // changes where pages go.
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            await NavigationManager.Main.ClearAsync();
            var engine = application.Engine;
            Assert.True((await engine.UserManager.LogInAsync(email, PASSWORD, null)).Success);
            Assert.True((bool)(await ApiAsync("put", "preferences/device-download-setting/None")).success);
            // This app's first sync also turns on its background sync, which the test relies on
            // next.
            var (_, statuses) = await ShowSynchronizePageAsync(application);
            Assert.Equal(StatusManager.StatusCodes.DONE, statuses.Last().Code);

            // The favourite goes to the server on the background sync's next beat.
            Assert.True((bool)(await ApiAsync("put", "preferences/favorite-series/add/tabi")).success);
            // The change is flagged as local and unsent right after the call returns.
            Assert.True(engine.DataSyncManager.HasLocalUnsynchronizedChanges);
            // Polls every 200 ms, for at most 30 seconds, until the background sync has sent the
            // change and is idle; on timeout the assertion below fails.
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while ((engine.DataSyncManager.HasLocalUnsynchronizedChanges || engine.SyncManager.SyncInProgress) && DateTime.UtcNow < deadline)
            {
                await Task.Delay(200);
            }
            // Turned off before the explicit syncs so a background run cannot overlap them.
            engine.SyncManager.BackgroundSyncEnabled = false;
            Assert.False(engine.DataSyncManager.HasLocalUnsynchronizedChanges);

            // The other engine has no page layer here, so its bookmark is written straight into
            // its data store; its next sync sends the bookmark and brings down the favourite.
            await other.DataStore.UserSettings.AddArticleInstanceBookmarkAsync(userID, "hibi-1-a");
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(other, HIERARCHY_SYNC)).Status);
            Assert.Equal(new[] { "tabi" }, await other.DataStore.UserSettings.GetFavoriteSeriesCodesAsync(userID));

            // Forcing user data on this app pulls in the other device's bookmark.
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(engine, new SyncManagerSyncOptions { ForceUserDataSync = true })).Status);
            string dashboard = await RenderAsync(application, PageIdentifier.Dashboard);
            // The dashboard links to tabi's detail page for the favourite and shows the bookmarked
            // episode.
            Assert.Contains(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SeriesDetail, P.ARTICLE_SERIES_CODE, "tabi"), dashboard);
            Assert.Contains("雨の朝", dashboard);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A new user signed up on a fresh app, the download setting chosen as the Device Settings
        /// page does, then the Synchronize page shown to the end of its sync.
        /// </summary>
        internal async Task<(SatoriReaderApplication, string, List<StatusManager.Status>)> StartSyncedUserAsync(string downloadSetting)
        {
            // Resets the server URL first, in case an earlier test left it pointing elsewhere.
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            // Clears any navigation target so the Synchronize redirect is decided by this user
            // alone.
            await NavigationManager.Main.ClearAsync();
            await this.server.SignUpAndVerifyAsync(application.Engine, AccountsTests.NewEmailAddress(), PASSWORD);
            // The setting has to be stored before Synchronize; without it the page would be
            // DeviceSettings and ShowSynchronizePageAsync would fail its page check.
            Assert.True((bool)(await ApiAsync("put", "preferences/device-download-setting/" + downloadSetting)).success);

            var (html, statuses) = await ShowSynchronizePageAsync(application);
            // The caller gets a user whose sync ended with DONE, and whose background sync is on.
            Assert.Equal(StatusManager.StatusCodes.DONE, statuses.Last().Code);
            return (application, html, statuses);
        }

        /// <summary>
        /// Renders the Synchronize page, opens its status channel as its script does and returns
        /// the page and the statuses it is sent up to the sync's last.
        /// </summary>
        internal static async Task<(string, List<StatusManager.Status>)> ShowSynchronizePageAsync(SatoriReaderApplication application)
        {
            // Rendering alone does not run the sync; statuses start flowing once the channel is
            // opened below.
            var content = await application.Content.RenderWebContent(PageIdentifier.Synchronize);
            Assert.Equal(PageIdentifier.Synchronize, content.PageIdentifier);
            // Takes the quoted argument of the script's openChannel call; it is empty if the page
            // has no such call.
            var channelID = Regex.Match(content.Html, @"StatusHelper\.openChannel\(""([^""]+)""").Groups[1].Value;
            var statuses = new List<StatusManager.Status>();
            // Continuations run asynchronously, so the awaiting test never resumes on the thread
            // that posted the final status.
            var last = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Action<StatusManager.Status> onPosted = s =>
            {
                // StatusPosted is static and carries every channel's statuses, so anything for
                // another channel is ignored.
                if (s.ChannelID != channelID)
                    return;
                // Locked because statuses may be posted from threads other than the test's.
                lock (statuses)
                    statuses.Add(s);
                // The first status that is not an in-progress code is treated as the last one and
                // releases the wait.
                if (s.Code != StatusManager.StatusCodes.SYNC_IN_PROGRESS && s.Code != StatusManager.StatusCodes.SYNC_IN_PROGRESS_OK_TO_NAVIGATE_AWAY)
                    last.TrySetResult(true);
            };
            // Subscribed before the channel is opened, so the first status cannot be missed.
            StatusManager.StatusPosted += onPosted;
            try
            {
                Assert.True((bool)(await ApiAsync("post", "status/open-channel-requests/" + channelID)).success);
                // Throws a TimeoutException if no final status arrives within two minutes.
                await last.Task.WaitAsync(TimeSpan.FromMinutes(2));
            }
            finally
            {
                // Unsubscribes even on failure, so the static event does not keep this handler
                // after the call.
                StatusManager.StatusPosted -= onPosted;
            }
            return (content.Html, statuses);
        }

        internal static async Task<string> RenderAsync(SatoriReaderApplication application, PageIdentifier page, params string[] parameters)
        {
            // Arguments are name/value pairs: (GROUP_SERIES_BY, "Difficulty", IS_NEW_SUBSCRIPTION,
            // "true") gives two entries. An odd count throws when parameters[i + 1] runs past the
            // end, and a repeated name keeps its last value.
            var dictionary = new Dictionary<string, string>();
            for (int i = 0; i < parameters.Length; i += 2)
            {
                dictionary[parameters[i]] = parameters[i + 1];
            }
            var content = await application.Content.RenderWebContent(page, dictionary);
            // Fails if the app answered with a different page, for example a redirect.
            Assert.Equal(page, content.PageIdentifier);
            return content.Html;
        }

        /// <summary>A page script's call, answered as the page reads it.</summary>
        internal static async Task<dynamic> ApiAsync(string verb, string path, string body = null)
        {
            var url = "satori://api/" + verb + "/" + path + "#1" + (body == null ? "" : "/" + Uri.EscapeDataString(body));
            // ReadResult gives the dynamic answer whose success, result and message fields the
            // tests read.
            return AppLayerTests.ReadResult(await SatoriProtocolHandler.HandleRestApiCallAsync(url));
        }

        internal static async Task<string[]> ListAsync(SatoriReaderEngine engine, string directory)
        {
            var files = await engine.FileManager.GetFilesAsync(directory);
            // Keeps bare file names without .chk files, sorted ordinally so the expected arrays
            // compare regardless of listing order.
            return files.Select(f => Path.GetFileName(f)).Where(f => !f.EndsWith(".chk")).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        #endregion
    }
}
