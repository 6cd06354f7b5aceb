using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Tests.Mobile;
using QuaviLio.Tests.Server;
using Xunit;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using P = QuaviLio.SatoriReader.Mobile.PageParameters;

namespace QuaviLio.Tests.Pages
{
    /// <summary>
    /// The collection fixture hands every test here the same StandInServerFixture, so one server
    /// and its state are shared.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class PageRenderingTests
    {
        readonly StandInServerFixture server;

        public PageRenderingTests(StandInServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public async Task APageRendersInItsLayoutWithTextEncodedAndTheNavGivenThePageModel()
        {
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: true);
            // The name holds '&' and angle brackets, so the nav must encode it as shown below.
            application.Engine.UserManager.CurrentUserSession.FirstName = "Ann & <Bo>";
            // The Logs page lists log entries, so this markup must also come out encoded.
            await application.Engine.Logger.LogInfoAsync("PageRenderingTests", "<script>x</script>");

            var content = await application.Content.RenderWebContent(PageIdentifier.Logs);
            string html = content.Html;

            Assert.Equal(PageIdentifier.Logs, content.PageIdentifier);
            // A left-over {RenderBody} would mean the page body was never put into the layout.
            Assert.DoesNotContain("{RenderBody}", html);
            // The layout's body tag carries the page's theme (the default, light), the nav partial
            // shows the page's session, and the body follows them inside the layout.
            int bodyTag = html.IndexOf("<body class=\"theme-light\"");
            int navName = html.IndexOf("Ann &amp; &lt;Bo&gt;");
            int heading = html.IndexOf("<h1>Logs</h1>");
            // IndexOf returns -1 for missing text, which breaks this chain, so the check fails if
            // any piece is missing or out of order.
            Assert.True(0 < bodyTag && bodyTag < navName && navName < heading && heading < html.IndexOf("</body>"));
            Assert.Contains("&lt;script&gt;x&lt;/script&gt;", html);
            Assert.DoesNotContain("<script>x</script>", html);
        }

        [Fact]
        public async Task EveryPageRendersItsViewModelsDataForASyncedUserAndAfterSignOut()
        {
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var engine = application.Engine;
            // The address is unique because the server's accounts persist across the tests that
            // share it.
            var email = "reader-" + Guid.NewGuid().ToString("N") + "@mail.example";
            // The first name Hana is what the Welcome row later finds on the Synchronize page.
            await this.server.SignUpAndVerifyAsync(engine, email, "kasa-to-ame");
            // Downloading all content lets the article and series pages render their text after
            // the sync.
            await engine.DataStore.DeviceSettings.SetDevicePreferenceAsync(Constants.Preferences.DEVICE_CONTENT_DOWNLOAD_SETTING, DeviceDownloadSetting.All.ToString());
            var sync = await StandInServerFixture.SyncAsync(engine, new SyncManagerSyncOptions { ForceUserDataSync = true, ForceArticleHierarchySync = true });
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, sync.Status);
            // This single card is why the Review row expects a pending count of 1.
            await engine.DataStore.UserReviewCards.AddUserReviewCardsAsync(engine.UserManager.CurrentUserSession.UserID, "entry-ame", "sense-ame", "雨", "rain", "hibi-1-a", "s1", UserReviewCardCreationDirections.JapaneseToEnglishOnly);

            // The page asked for, its parameters, the page shown (after any redirect) and a piece
            // of its view model's data (or of the web page it opens instead); SignOut signs the user
            // out for the rows after it.
            var pages = new List<(PageIdentifier, string[], PageIdentifier, string)>
            {
                (PageIdentifier.Account, null, PageIdentifier.Account, "id=\"build-number\">Build "),
                (PageIdentifier.Article, new[] { P.ARTICLE_INSTANCE_CODE, "hibi-1-a" }, PageIdentifier.Article, "雨の朝 (A Rainy Morning)"),
                (PageIdentifier.Article, new[] { P.ARTICLE_INSTANCE_CODE, "hibi-1-a", P.SHOULD_RENDER_ARTICLE_MODALLY, "true" }, PageIdentifier.Article, "今日"),
                (PageIdentifier.BrowserAdHocTesting, null, PageIdentifier.BrowserAdHocTesting, "var topic = 'announcements'"),
                (PageIdentifier.Dashboard, null, PageIdentifier.Dashboard, "var activityScores = [{"),
                (PageIdentifier.DeleteAccount, null, PageIdentifier.DeleteAccount, "<h2>Delete account"),
                (PageIdentifier.DeviceSettings, null, PageIdentifier.DeviceSettings, "<h2>Cloud (recommended)"),
                (PageIdentifier.Diagnostics, null, PageIdentifier.Diagnostics, "File reports present locally: True."),
                (PageIdentifier.Discussion, null, PageIdentifier.Discussion, "discussionTopicName/Announcements"),
                (PageIdentifier.DiscussionExternal, new string[0], PageIdentifier.DiscussionExternal, "/discussion/mobile/?token="),
                (PageIdentifier.DiscussionSpecial, new[] { P.DISCUSSION_TOPIC_NAME, "Questions" }, PageIdentifier.DiscussionSpecial, "<h2 class=\"discussion-topic\">Questions"),
                (PageIdentifier.Logs, null, PageIdentifier.Logs, "ArticleHierarchyManager"),
                (PageIdentifier.ModalWebContent, new[] { P.MODAL_WEB_CONTENT_URL_ENCODED_URL, "%2Fhelp" }, PageIdentifier.ModalWebContent, "/api/modal-web-content/%2Fhelp"),
                (PageIdentifier.ModifySubscription, new[] { P.SUBSCRIPTION_PROVIDER_NAME, "google" }, PageIdentifier.ModifySubscription, "<b>Google.</b>"),
                (PageIdentifier.Preferences, null, PageIdentifier.Preferences, "<option value=\"ElementarySchoolYear6\" selected=\"selected\">"),
                (PageIdentifier.PreferencesCustomKanji, null, PageIdentifier.PreferencesCustomKanji, "id=\"KanshudoMasteryLevel\" min=\"1\" max=\"4\" value=\"1\""),
                (PageIdentifier.ReleaseSchedule, null, PageIdentifier.ReleaseSchedule, "series-tabi"),
                (PageIdentifier.Review, null, PageIdentifier.Review, "pending-count\">1<"),
                (PageIdentifier.ReviewBrowse, new[] { P.REVIEW_FILTER, "pending" }, PageIdentifier.ReviewBrowse, "ReviewCardBrowserPresenter('pending'"),
                (PageIdentifier.ReviewSrs, new[] { P.REVIEW_FILTER, "due" }, PageIdentifier.ReviewSrs, "ReviewPresenter('due'"),
                (PageIdentifier.Series, new string[0], PageIdentifier.Series, "tile-episode-count\">2<"),
                (PageIdentifier.Series, new[] { P.GROUP_SERIES_BY, "Difficulty", P.IS_NEW_SUBSCRIPTION, "true" }, PageIdentifier.Series, "id=\"new-subscription-banner\""),
                (PageIdentifier.SeriesAudioPlayer, new[] { P.ARTICLE_SERIES_CODE, "hibi", P.INITIAL_ARTICLE_INSTANCE_CODE, "hibi-1-a" }, PageIdentifier.SeriesAudioPlayer, "\"ArticleInstanceCode\":\"hibi-1-a\""),
                (PageIdentifier.SeriesDetail, new[] { P.ARTICLE_SERIES_CODE, "hibi" }, PageIdentifier.SeriesDetail, "<h1>日々のこと (Everyday Things)</h1>"),
                (PageIdentifier.Subscribe, null, PageIdentifier.Subscribe, "<h1 class=\"subscribe\">Subscribe"),
                (PageIdentifier.Welcome, null, PageIdentifier.Synchronize, "<div class=\"name\">Hana"),
                (PageIdentifier.SignUpThankYou, new[] { P.EMAIL_ADDRESS, email }, PageIdentifier.SignUpThankYou, email),
                (PageIdentifier.DeveloperDeleteRandomResources, new[] { P.DEVELOPER_DELETE_RANDOM_RESOURCES_PERCENTAGE, "0" }, PageIdentifier.DeveloperDeleteRandomResources, "(0%)"),
                (PageIdentifier.Article, new[] { P.ARTICLE_INSTANCE_CODE, "no-such-article" }, PageIdentifier.ErrorInvalid, "<html"),
                (PageIdentifier.SignOut, null, PageIdentifier.Welcome, "<html"),
                (PageIdentifier.SignIn, null, PageIdentifier.SignIn, "<h1>Sign in"),
                (PageIdentifier.SignInFacebook, null, PageIdentifier.SignInFacebook, "<h1 class=\"facebook\">Facebook"),
                (PageIdentifier.SignUp, null, PageIdentifier.SignUp, "/signup/mobile"),
                (PageIdentifier.SignInMagic, new[] { P.MAGIC_TOKEN, "no-such-token" }, PageIdentifier.SignInMagic, "<h1>Sign in"),
                (PageIdentifier.VerifyEmailAddress, new[] { P.EMAIL_ADDRESS, email, P.VERIFICATION_TOKEN, "no-such-token" }, PageIdentifier.VerifyEmailAddress, "<h1>Verify Email Address"),
            };

            // Rows run in order on the same engine, so state carries forward. For example, Welcome
            // redirects to Synchronize while signed in, and SignIn renders only because SignOut
            // came before it.
            foreach (var (page, parameters, shown, data) in pages)
            {
                // A null parameter array stays null, while new string[0] becomes an empty
                // dictionary.
                var content = await application.Content.RenderWebContent(page, ToDictionary(parameters));

                Assert.True(shown == content.PageIdentifier, page + " showed " + content.PageIdentifier);
                // Pages that open a web page instead of HTML are checked through ExternalUrl, for
                // example the SignUp row's /signup/mobile.
                Assert.True((content.Html ?? content.ExternalUrl).Contains(data), page + " lacks " + data);
                if (page == PageIdentifier.SignOut)
                {
                    // The sign-out must have cleared the session before the signed-out rows run.
                    Assert.Null(engine.UserManager.CurrentUserSession);
                }
            }
        }

        /// <summary>
        /// Turns pairs into entries, so { "a", "1", "b", "2" } gives a=1 and b=2; a repeated key
        /// keeps its last value.
        /// </summary>
        static Dictionary<string, string> ToDictionary(string[] keysAndValues)
        {
            if (keysAndValues == null)
                return null;

            var parameters = new Dictionary<string, string>();
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                parameters[keysAndValues[i]] = keysAndValues[i + 1];
            }
            return parameters;
        }
    }
}
