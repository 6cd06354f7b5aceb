using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Webkit;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Tests.Android;
using QuaviLio.Tests.Server;
using SatoriReaderMobile.Droid;
using Xunit;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using P = QuaviLio.SatoriReader.Mobile.PageParameters;

namespace QuaviLio.Tests.Jobs
{
    /// <summary>
    /// The reading jobs: the Article page and its calls, read status and feedback, bookmarks,
    /// discussions and sentence audio.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class ReadingTests
    {
        /// <summary>
        /// The second device in the status test logs in with this and the current user's email, and
        /// that login is asserted to succeed, so it has to be the password the started user was
        /// given.
        /// </summary>
        static readonly string PASSWORD = "kasa-to-ame";
        /// <summary>
        /// Passed to every explicit sync here so the user's own data (statuses, bookmarks) goes
        /// into the sync.
        /// </summary>
        static readonly SyncManagerSyncOptions USER_DATA_SYNC = new SyncManagerSyncOptions { ForceUserDataSync = true };

        /// <summary>
        /// Supplies BaseUrl, a way to build a second engine, and PointAtServer to restore the
        /// server url after a test changes it.
        /// </summary>
        readonly StandInServerFixture server;

        public ReadingTests(StandInServerFixture server)
        {
            this.server = server;
        }

        #region Article page

        /// <summary>
        /// hibi-2-a is the last episode of its series, so the page shows a Previous link but no
        /// Next.
        /// </summary>
        [Fact]
        public async Task AnArticleLinkShowsTheEpisodeInTheReadersSettingsAndWithASelectedSentenceOpensModally()
        {
            await this.StartSyncedUserAsync();
            // Each entry is "preference/value" as path segments. The page reads these stored
            // preferences, so each put must succeed before the page renders.
            foreach (var setting in new[] { "article-kanji/Standard", "article-furigana/None", "article-spaces/Words" })
            {
                Assert.True((bool)(await CatalogueTests.ApiAsync("put", "preferences/" + setting)).success);
            }
            var webView = LaunchOn(PageIdentifier.Dashboard);

            // Taps the article link from the dashboard and waits for the page that carries the
            // article-title class.
            await SupportTests.ShowAsync(webView, () => webView.TapLink(ArticleLink("hibi-2-a")), "article-title");
            var html = webView.Html;
            Assert.Contains("<div class=\"article-title\">公園で (At the Park)</div>", html);
            Assert.Contains("<a href=\"" + HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.SeriesDetail, P.ARTICLE_SERIES_CODE, "hibi", P.PAGE_FRAGMENT, "hibi-2") + "\">&lArr; Series Home</a>", html);
            Assert.Contains("<a href=\"" + ArticleLink("hibi-1-a") + "\">&laquo; Previous Episode</a>", html);
            Assert.DoesNotContain("Next Episode", html);
            Assert.Contains(".kanji-knowledge-none .wp.hf .wpt  { display: inline; }", html);
            Assert.Contains(".space { display: inline-block; }", html);
            Assert.Contains("controls = new ArticleDisplayControls('Standard', 'None', 'Words', true);", html);
            Assert.Contains("var isAccessibleForUser = true;", html);

            // A navigation within half a second of the last one is dropped, as a double press would be.
            await Task.Delay(600);
            // Counted before the tap so the wait below sees only the activity this tap starts.
            int started = Device.StartedActivities.Count;
            // A selected sentence together with the modal flag makes the link start a new
            // ModalBrowserActivity instead of replacing the current page.
            webView.TapLink(ArticleLink("hibi-2-a", P.SELECTED_SENTENCE_ID, "k2", P.SHOULD_RENDER_ARTICLE_MODALLY, "true"));
            BrowserActivityTests.WaitFor(() => Device.StartedActivities.Count > started);
            Assert.Equal(typeof(ModalBrowserActivity).FullName, Device.StartedActivities.Last().Component.ClassName);
            // The modal page highlights and scrolls to sentence k2, and it has no breadcrumbs,
            // unlike the in-place page above.
            var modal = AccountsTests.Launch(Device.StartedActivities.Last()).Html;
            Assert.Contains("articlePresenter.highlight([\"k2\"]);", modal);
            Assert.Contains("scrollToSelectedSentence();", modal);
            Assert.DoesNotContain("article-breadcrumbs", modal);
        }

        /// <summary>
        /// hibi-1-a is free and tabi-1-a needs a subscription; only the free one may end up in the
        /// content folder.
        /// </summary>
        [Fact]
        public async Task TheContentCallDownloadsAFreeEpisodeForThePageAndRefusesAPaidOne()
        {
            var application = await this.StartSyncedUserAsync();
            var engine = application.Engine;
            // Before any download the page has no content, and the references call fails with a
            // message instead of returning an empty list.
            Assert.Contains("var content = null;", await CatalogueTests.RenderAsync(application, PageIdentifier.Article, P.ARTICLE_INSTANCE_CODE, "hibi-1-a"));
            Assert.Equal("The content was unexpectedly not available.", (string)(await CatalogueTests.ApiAsync("get", "articles/hibi-1-a/existing-studylist-item-references")).message);

            // The result is the episode's JSON as a string. The call also saves it as
            // hibi-1-a.json, which the page then embeds.
            var content = await CatalogueTests.ApiAsync("get", "articles/hibi-1-a/content");
            Assert.Equal("hibi-1-a", ((string)content.result).ToArticle().Code);
            Assert.Equal(new[] { "hibi-1-a.json" }, await CatalogueTests.ListAsync(engine, Constants.Directories.CONTENT_DIRECTORY_NAME));
            Assert.Contains("var content = {\n \"id\": \"hibi1a\"", await CatalogueTests.RenderAsync(application, PageIdentifier.Article, P.ARTICLE_INSTANCE_CODE, "hibi-1-a"));

            // A card made from the episode's note is then among its existing references.
            Assert.Equal("[]", (string)(await CatalogueTests.ApiAsync("get", "articles/hibi-1-a/existing-studylist-item-references")).result);
            // Adds a study card for sense kasa-1 from sentence s2 of this episode, so that
            // sentence is what the references list names.
            Assert.True((bool)(await CatalogueTests.ApiAsync("post", "studylist", "{\"entryID\":\"kasa\",\"senseID\":\"kasa-1\",\"sentenceID\":\"s2\",\"expression\":\"傘\",\"definition\":\"umbrella\",\"articleCode\":\"hibi-1-a\"}")).success);
            Assert.Equal("[{\"entryId\":\"kasa\",\"senseId\":\"kasa-1\",\"sentenceIds\":[\"s2\"]}]", (string)(await CatalogueTests.ApiAsync("get", "articles/hibi-1-a/existing-studylist-item-references")).result);

            // The paid episode still renders, but as inaccessible with a subscriber notice. Its
            // content call is refused, and the folder still holds only the free file.
            string paid = await CatalogueTests.RenderAsync(application, PageIdentifier.Article, P.ARTICLE_INSTANCE_CODE, "tabi-1-a");
            Assert.Contains("var isAccessibleForUser = false;", paid);
            Assert.Contains("<h3>This article is available to subscribers</h3>", paid);
            var refused = await CatalogueTests.ApiAsync("get", "articles/tabi-1-a/content");
            Assert.False((bool)refused.success);
            Assert.Equal("You do not have permission to download this resource.", (string)refused.message);
            Assert.Equal(new[] { "hibi-1-a.json" }, await CatalogueTests.ListAsync(engine, Constants.Directories.CONTENT_DIRECTORY_NAME));
        }

        #endregion

        #region Status, feedback and bookmarks

        /// <summary>
        /// Each value is first set through the API, then read back from the rendered page, and last
        /// read from a second engine after both have synced.
        /// </summary>
        [Fact]
        public async Task StatusAndBookmarksAreStoredShownOnThePageAndReachTheUsersOtherDevice()
        {
            var application = await this.StartSyncedUserAsync();
            var engine = application.Engine;
            var userID = engine.UserManager.CurrentUserSession.UserID;
            // Read state "2" is the value the other device later reads as
            // ArticleReadState.Completed.
            foreach (var (type, value) in new[] { ("read-state", "2"), ("difficulty", "4"), ("interest", "5") })
            {
                Assert.True((bool)(await CatalogueTests.ApiAsync("put", "articles/hibi-1-a/status", "{\"type\":\"" + type + "\",\"value\":\"" + value + "\"}")).success);
            }
            // An unknown status type and a non-numeric rating are both refused.
            Assert.Equal("Unrecognized status type.", (string)(await CatalogueTests.ApiAsync("put", "articles/hibi-1-a/status", "{\"type\":\"mood\",\"value\":\"1\"}")).message);
            Assert.False((bool)(await CatalogueTests.ApiAsync("put", "articles/hibi-1-a/status", "{\"type\":\"difficulty\",\"value\":\"hard\"}")).success);
            Assert.Equal("Successfully sent feedback. Thank you!", (string)(await CatalogueTests.ApiAsync("post", "articles/hibi-1-a/feedback", "{\"type\":\"feedback\",\"value\":\"Lovely.\"}")).message);
            // The feedback call takes only the "feedback" type; a status sent there is refused.
            Assert.Equal("Unrecognized operation type.", (string)(await CatalogueTests.ApiAsync("post", "articles/hibi-1-a/feedback", "{\"type\":\"status\",\"value\":\"1\"}")).message);

            foreach (var code in new[] { "hibi-1-a", "hibi-2-a" })
            {
                Assert.True((bool)(await CatalogueTests.ApiAsync("put", "preferences/bookmarked-articles/add/" + code)).success);
            }
            Assert.Equal("No such article instance.", (string)(await CatalogueTests.ApiAsync("put", "preferences/bookmarked-articles/add/no-such-article")).message);
            string html = await CatalogueTests.RenderAsync(application, PageIdentifier.Article, P.ARTICLE_INSTANCE_CODE, "hibi-1-a");
            Assert.Contains("articleStatus.refreshUserInterface(\"status\", \"read-state\", \"2\");", html);
            Assert.Contains("articleStatus.refreshUserInterface(\"status\", \"interest\", \"5\");", html);
            Assert.Contains("articleStatus.refreshUserInterface(\"status\", \"difficulty\", \"4\");", html);
            // The bookmark marker has no display:none style, so it is shown; after removal it gets
            // that style.
            Assert.Contains("<span id=\"isBookmarked\" onclick=\"removeBookmark();\" >", html);

            // A bookmark removed after it reached the server is removed there too.
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(engine, USER_DATA_SYNC)).Status);
            Assert.True((bool)(await CatalogueTests.ApiAsync("put", "preferences/bookmarked-articles/remove/hibi-1-a")).success);
            Assert.Contains("<span id=\"isBookmarked\" onclick=\"removeBookmark();\" style=\"display:none;\">", await CatalogueTests.RenderAsync(application, PageIdentifier.Article, P.ARTICLE_INSTANCE_CODE, "hibi-1-a"));
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(engine, USER_DATA_SYNC)).Status);

            // A separate engine plays the user's other device and only gets the data through login
            // plus a sync.
            var other = await this.server.CreateEngineAsync();
            Assert.True((await other.UserManager.LogInAsync(engine.UserManager.CurrentUserSession.EmailAddress, PASSWORD, null)).Success);
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(other, USER_DATA_SYNC)).Status);
            var status = await other.DataStore.UserHistory.GetUserArticleStatusAsync(userID, "hibi-1-a");
            Assert.Equal((ArticleReadState.Completed, 4, 5), (status.ReadState, status.DifficultyRating, status.InterestRating));
            // Only hibi-2-a is left, because the removal of hibi-1-a travelled through the second
            // sync.
            Assert.Equal(new[] { "hibi-2-a" }, (await other.DataStore.UserSettings.GetArticleInstanceBookmarksAsync(userID)).Select(b => b.ArticleCode));
        }

        #endregion

        #region Discussions

        [Fact]
        public async Task SiteLinksOpenTheDiscussionPagesTheWebViewClientNamesWithTheServersConfiguration()
        {
            var application = await this.StartSyncedUserAsync();
            var token = application.Engine.UserManager.CurrentUserSession.Token;
            // The server's discussion configuration carries the page code and the caller's session
            // token.
            var configuration = (await CatalogueTests.ApiAsync("get", "discussion-configuration/hibi-1-a")).result.satoriCommentConfiguration;
            Assert.Equal(("hibi-1-a", token), ((string)configuration.pageCode, (string)configuration.userToken));
            var webView = LaunchOn(PageIdentifier.Dashboard);

            // TapLink returns true here because the web view client handles the site's discussion
            // link and opens the in-app topic page.
            await SupportTests.ShowAsync(webView, () => Assert.True(webView.TapLink("https://www.storysite.example/discussion/bugs?highlightedCommentId=c9")), "discussion-topic");
            Assert.Contains("loadDiscussion('bugs', 'c9');", webView.Html);
            Assert.Contains("<h2 class=\"discussion-topic\">bugs</h2>", webView.Html);

            // A story's page on the site opens the Discussion page, whose topics open in the app.
            await SupportTests.ShowAsync(webView, () => Assert.True(webView.TapLink("https://storysite.example/articles/hibi-1-a")), "discussion-caption");
            Assert.Contains(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.DiscussionSpecial, P.DISCUSSION_TOPIC_NAME, "Questions"), webView.Html);

            // Waits out the half-second window in which a second navigation is dropped.
            await Task.Delay(600);
            int started = Device.StartedActivities.Count;
            // The external discussion page is handed to another app as an ActionView intent,
            // carrying the server url and the session token.
            webView.TapLink(HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.DiscussionExternal, P.DISCUSSION_TOPIC_NAME, "hibi-1-a"));
            BrowserActivityTests.WaitFor(() => Device.StartedActivities.Count > started && Device.StartedActivities.Last().Action == Intent.ActionView);
            Assert.Equal(this.server.BaseUrl + "/discussion/mobile/hibi-1-a?token=" + token, Device.StartedActivities.Last().Data.ToString());

            // Both topic pages open when asked for with no parameters at all.
            foreach (var page in new[] { PageIdentifier.DiscussionExternal, PageIdentifier.DiscussionSpecial })
            {
                Assert.Equal(page, (await application.Content.RenderWebContent(page)).PageIdentifier);
            }

            // Without the server the topic's page says it could not load the discussion.
            Environment.SetEnvironmentVariable("SATORI_SERVER_URL_PREFIX", "http://127.0.0.1:1");
            try
            {
                Assert.Contains("We were unable to load the discussion", await CatalogueTests.RenderAsync(application, PageIdentifier.DiscussionSpecial, P.DISCUSSION_TOPIC_NAME, "bugs"));
            }
            finally
            {
                // Restores the server url even on failure, since other tests in the collection
                // read the same variable.
                this.server.PointAtServer();
            }
        }

        #endregion

        #region Sentence audio

        /// <summary>
        /// The clip keeps the same start and end times whichever source it plays from; only the url
        /// changes once the file is local.
        /// </summary>
        [Fact]
        public async Task SentenceAudioIsTheLocalFileOnceTheEpisodeAudioIsDownloadedElseTheServersUrl()
        {
            var application = await this.StartSyncedUserAsync();
            var audioPrefix = this.server.BaseUrl + "/audio/";

            // Before download the url is on the server, with the media fragment #t=3.25,6.5
            // marking the sentence's start and end in seconds.
            Assert.StartsWith(audioPrefix, (string)(await CatalogueTests.ApiAsync("get", "urls/audio/sentences/inline/hibi-1-a/s2")).result);
            Assert.EndsWith("/hibi-1-a.wav#t=3.25,6.5", (string)(await CatalogueTests.ApiAsync("get", "urls/audio/sentences/inline/hibi-1-a/s2")).result);
            var clip = (await CatalogueTests.ApiAsync("get", "audio-clips/sentences/inline/hibi-1-a/s2")).result;
            Assert.StartsWith(audioPrefix, (string)clip.url);
            Assert.Equal((3.25, 6.5), ((double)clip.startTime, (double)clip.endTime));

            // The page's content call brings the audio too; a card from the sentence stores its times.
            Assert.True((bool)(await CatalogueTests.ApiAsync("get", "articles/hibi-1-a/content")).success);
            Assert.True((bool)(await CatalogueTests.ApiAsync("post", "studylist", "{\"entryID\":\"kasa\",\"senseID\":\"kasa-1\",\"sentenceID\":\"s2\",\"expression\":\"傘\",\"definition\":\"umbrella\",\"articleCode\":\"hibi-1-a\"}")).success);
            var local = await application.Engine.FileManager.GetPathAsync("hibi-1-a.wav", new[] { Constants.Directories.AUDIO_DIRECTORY_NAME });
            Assert.Equal(local, (string)(await CatalogueTests.ApiAsync("get", "urls/audio/sentences/inline/hibi-1-a/s2")).result);
            clip = (await CatalogueTests.ApiAsync("get", "audio-clips/sentences/inline/hibi-1-a/s2")).result;
            Assert.Equal((local, 3.25, 6.5), ((string)clip.url, (double)clip.startTime, (double)clip.endTime));

            // tabi-1-a is paid, so no clip data comes back for its sentence.
            Assert.Equal("Could not retrieve audio clip data.", (string)(await CatalogueTests.ApiAsync("get", "audio-clips/sentences/inline/tabi-1-a/t2")).message);
        }

        #endregion

        #region Helpers

        /// <summary>A new user synced with no downloads, as CatalogueTests starts one; background sync off.</summary>
        async Task<SatoriReaderApplication> StartSyncedUserAsync()
        {
            // Only the application is kept from the tuple. With background sync off, data moves
            // only in the syncs the tests start themselves.
            var (application, _, _) = await new CatalogueTests(this.server).StartSyncedUserAsync("None");
            application.Engine.SyncManager.BackgroundSyncEnabled = false;
            return application;
        }

        /// <summary>
        /// Extra parameters follow as name, value pairs after the instance code. For example,
        /// ("hibi-2-a", P.SELECTED_SENTENCE_ID, "k2") gives a link with both the article code and
        /// the sentence.
        /// </summary>
        static string ArticleLink(string code, params string[] parameters)
        {
            return HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Article, new[] { P.ARTICLE_INSTANCE_CODE, code }.Concat(parameters).ToArray());
        }

        /// <summary>BrowserActivity started on the page, told it has loaded.</summary>
        static WebView LaunchOn(PageIdentifier page)
        {
            var intent = new Intent(Application.Context, typeof(BrowserActivity));
            intent.PutExtra(BrowserActivity.INTENT_SATORI_PROTOCOL_URL, HtmlRenderHelpers.GenerateNavigationUrl(page));
            var webView = AccountsTests.Launch(intent);
            webView.CallJavascriptInterface("SatoriReaderJavaScriptInterface", "HandleSatoriProtocolCall", "satori://loaded");
            return webView;
        }

        #endregion
    }
}
