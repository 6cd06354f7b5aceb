/*
 * Drives the account flows against a local server fixture, through the engine's UserManager and
 * through the page calls that SatoriProtocolHandler answers, checking rendered pages, the server's
 * JSON answers and the session the engine holds. Every test calls PointAtServer and then creates a
 * signed-out application; most then sign up and verify a fresh address through the fixture, so
 * accounts never clash between tests. CallAsync makes a page's ajax call and returns the parsed
 * answer, while Launch and OpenStatusChannel play the Android side: starting BrowserActivity from
 * an intent and the status script's ready call. Tests that restart with sameDevice: true check
 * what was kept on disk across a start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Webkit;
using Newtonsoft.Json;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Tests.Android;
using QuaviLio.Tests.Mobile;
using QuaviLio.Tests.Server;
using SatoriReaderMobile.Droid;
using Xunit;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.Tests.Jobs
{
    /// <summary>
    /// The account jobs: sign up, verify, sign in (password, magic link, third-party page), sign
    /// out, the account page, delete, and an expired session at the next sync.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class AccountsTests
    {
        /// <summary>
        /// Password of every account these tests create.
        /// </summary>
        static readonly string PASSWORD = "kasa-to-ame";

        /// <summary>
        /// Server fixture given through the constructor; it also holds the mail the server prints,
        /// from which tokens and links are read.
        /// </summary>
        readonly StandInServerFixture server;

        public AccountsTests(StandInServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public async Task SignUpOpensTheServersFormAndThePageCallCreatesTheAccountWithTheWelcomeBannerOn()
        {
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var email = NewEmailAddress();

            // The sign-up page only points at the server's mobile form, shown modally; the account
            // itself comes from the post that form's page makes.
            var signUp = await application.Content.RenderWebContent(PageIdentifier.SignUp);
            var created = await CallAsync("post", "accounts", new { firstName = "Hana", lastName = "Sato", emailAddress = email, password = PASSWORD, acceptedTermsAndConditions = true });
            // A second post with the same address must fail with the server's "already exists"
            // message.
            var again = await CallAsync("post", "accounts", new { emailAddress = email, password = PASSWORD, acceptedTermsAndConditions = true });
            // The verification token is read from the mail the server printed for this address.
            await application.Engine.UserManager.VerifyEmailAddress(email, this.server.GetMailedVerificationToken(email), true);
            var account = await application.Content.RenderWebContent(PageIdentifier.Account);

            Assert.True(signUp.ShouldRenderModally);
            Assert.Equal(this.server.BaseUrl + "/signup/mobile", signUp.ExternalUrl);
            Assert.True((bool)created.success);
            Assert.False((bool)again.success);
            Assert.Contains("already exists", (string)again.message);
            // Verifying a new sign-up switches the device's welcome banner preference on, and the
            // account page then carries the tour container.
            Assert.Equal("true", application.Engine.DataStore.DeviceSettings.CachedDevicePreferences[Constants.Preferences.DEVICE_SHOW_MOBILE_WELCOME_BANNER]);
            Assert.Contains("id=\"tour-container\"", account.Html);
        }

        [Fact]
        public async Task TheMailedVerificationLinkShowsVerifyEmailAddressWhichSignsInAndSendsTheUserOn()
        {
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var email = NewEmailAddress();
            await application.Engine.UserManager.SignUpAsync(email, PASSWORD, "Hana", "Sato", true, null);

            // Cold start with the mailed link as intent data, as when the user taps the link in a
            // mail app.
            var webView = Launch(new Intent(Application.Context, typeof(BrowserActivity)).SetData(global::Android.Net.Uri.Parse(this.MailedLink(email))));
            // The status page waits for its channel to be opened before showing the result; this
            // makes the call its script would make.
            OpenStatusChannel(webView, "VERIFY_EMAIL_ADDRESS");

            Assert.Contains("<h1>Verify Email Address</h1>", webView.Html);
            // Verification finishes asynchronously, so the test waits for the redirect status
            // script before checking the signed-in address.
            BrowserActivityTests.WaitFor(() => webView.EvaluatedScripts.Any(s => s.Contains("\"redirect-to-device-settings\"")));
            Assert.Equal(email, application.Engine.UserManager.CurrentUserSession.EmailAddress);
        }

        [Fact]
        public async Task AWarmActivityTakesVerificationAndMagicSignInLinksThroughOnNewIntentAndShowsAWrongTokensFailure()
        {
            this.server.PointAtServer();
            await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var webView = Launch(new Intent(Application.Context, typeof(BrowserActivity)));
            // The web view's Context is the activity that inflated it.
            var activity = (BrowserActivity)webView.Context;

            // Warm activity: the link arrives through a new intent, and the server does not accept
            // its token.
            activity.PerformNewIntent(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("https://host.example/VerifyEmail?email=nobody%40mail.example&token=0bad&isNewUser=true")));
            BrowserActivityTests.WaitFor(() => webView.Html.Contains("<h1>Verify Email Address</h1>"));
            OpenStatusChannel(webView, "VERIFY_EMAIL_ADDRESS");

            // The failure reaches the page as an error status script, and no session is created.
            BrowserActivityTests.WaitFor(() => webView.EvaluatedScripts.Any(s => s.Contains("\"error\", \"This verification link is not valid")));
            Assert.Null(SatoriReaderApplication.Current.Engine.UserManager.CurrentUserSession);

            // A magic sign-in link only puts its token into the page's content; signing in is the
            // page's later post.
            activity.PerformNewIntent(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("https://host.example/signin/magic/0dead")));
            BrowserActivityTests.WaitFor(() => webView.Html.Contains("var content = { \"token\": \"0dead\" };"));
        }

        [Fact]
        public async Task SignInStoresTheSessionForTheNextStartAndTheSignInPageMovesOnToDeviceSettings()
        {
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var email = NewEmailAddress();
            // Signing up and verifying signs the device in; logging out then leaves a known
            // account with no session.
            await this.server.SignUpAndVerifyAsync(application.Engine, email, PASSWORD);
            await application.Engine.UserManager.LogOutAsync();

            var page = await application.Content.RenderWebContent(PageIdentifier.SignIn);
            // The page's sign-in post stores the session, which the restart on the same device
            // then reads back.
            var signedIn = await CallAsync("post", "sessions", new { username = email, password = PASSWORD });
            var restarted = await AppLayerTests.CreateApplicationAsync(signedIn: false, sameDevice: true);

            // The sign-in page's script moves on to device settings once the sign-in succeeds.
            Assert.Contains("NavigationHelper.navigate(\"" + SatoriProtocolHandler.GenerateSatoriProtocolNavigationUrl(PageIdentifier.DeviceSettings, null) + "\")", page.Html);
            Assert.True((bool)signedIn.success);
            Assert.Equal(email, restarted.Engine.UserManager.CurrentUserSession.EmailAddress);
        }

        [Fact]
        public async Task SignInRefusesAWrongPasswordWithTheServersMessageAndAnEmptyFieldWithItsOwn()
        {
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var email = NewEmailAddress();
            await this.server.SignUpAndVerifyAsync(application.Engine, email, PASSWORD);
            await application.Engine.UserManager.LogOutAsync();

            var wrong = await CallAsync("post", "sessions", new { username = email, password = "not-the-password" });
            // An empty password gets a different message from a wrong one.
            var empty = await CallAsync("post", "sessions", new { username = email, password = "" });

            Assert.Equal("The e-mail address or password you entered is incorrect.", (string)wrong.message);
            Assert.Equal("Unrecognized login type.", (string)empty.message);
            // Neither refused attempt leaves a session.
            Assert.Null(application.Engine.UserManager.CurrentUserSession);
        }

        [Fact]
        public async Task AMagicLinkSignsInOnAFreshDeviceAndADeadTokenFails()
        {
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var email = NewEmailAddress();
            await this.server.SignUpAndVerifyAsync(application.Engine, email, PASSWORD);
            await application.Engine.UserManager.LogOutAsync();
            using (var http = new HttpClient())
            {
                // The forgot-password form makes the server print a mail with a sign-in link.
                await http.PostAsync(this.server.BaseUrl + "/forgotpassword", new FormUrlEncodedContent(new Dictionary<string, string> { { "email", email } }));
            }
            // Matches the mail's recipient line for this address, then its subject line, then the
            // link; group 1 is the hex token at the end of the link.
            var token = Regex.Match(this.server.Mail.ToString(), @"To: " + Regex.Escape(email) + @"\s+\[mail\] Subject: Your sign-in link\s+\[mail\] https://host\.example/signin/magic/([0-9a-f]+)").Groups[1].Value;

            // A new application without sameDevice: a fresh device with nothing of the earlier
            // session.
            await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var webView = Launch(new Intent(Application.Context, typeof(BrowserActivity)).SetData(global::Android.Net.Uri.Parse("https://host.example/signin/magic/" + token)));
            var dead = await CallAsync("post", "sessions", new { token = "0dead" });
            var signedIn = await CallAsync("post", "sessions", new { token = token });

            Assert.Contains("var content = { \"token\": \"" + token + "\" };", webView.Html);
            Assert.Equal("Could not sign in with the specified token.", (string)dead.message);
            Assert.True((bool)signedIn.success);
            // SatoriReaderApplication.Current, not the local application: the session belongs to
            // the application created after the mail was read.
            Assert.Equal(email, SatoriReaderApplication.Current.Engine.UserManager.CurrentUserSession.EmailAddress);
        }

        [Fact]
        public async Task TheThirdPartySignInPageOpensTheServersPageOutsideTheApp()
        {
            this.server.PointAtServer();
            await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var webView = Launch(new Intent(Application.Context, typeof(BrowserActivity)));
            // Count taken before the taps, so Skip(started) leaves only the activity the tapped
            // link started.
            var started = Device.StartedActivities.Count;

            webView.TapLink(SatoriProtocolHandler.GenerateSatoriProtocolNavigationUrl(PageIdentifier.SignInFacebook, null));
            BrowserActivityTests.WaitFor(() => webView.Html.Contains("id=\"launch-sign-in-page-button\""));
            // The href of the launch button the third-party page renders.
            var link = Regex.Match(webView.Html, "id=\"launch-sign-in-page-button\" href=\"([^\"]+)\"").Groups[1].Value;
            // A link outside the satori scheme is handed to the device as an ACTION_VIEW intent
            // instead of being shown in the web view.
            webView.TapLink(link);

            Assert.Equal(this.server.BaseUrl + "/signin/facebook", link);
            var opened = Device.StartedActivities.Skip(started).Single();
            Assert.Equal(Intent.ActionView, opened.Action);
            Assert.Equal(link, opened.Data.ToString());
        }

        [Fact]
        public async Task SignOutRemovesTheSessionFileClearsTheHistoryAndShowsWelcome()
        {
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            await this.server.SignUpAndVerifyAsync(application.Engine, NewEmailAddress(), PASSWORD);
            // History cleared first, so the wait below proves sign-out leaves Welcome as the only
            // entry with nothing to go back to.
            await NavigationManager.Main.ClearAsync();
            var webView = Launch(new Intent(Application.Context, typeof(BrowserActivity)));

            webView.TapLink(SatoriProtocolHandler.GenerateSatoriProtocolNavigationUrl(PageIdentifier.SignOut, null));
            BrowserActivityTests.WaitFor(() => NavigationManager.Main.Current.PageIdentifier == PageIdentifier.Welcome && !NavigationManager.Main.CanGoBack);

            Assert.Contains("welcome-anonymous-content", webView.Html);
            Assert.Null(application.Engine.UserManager.CurrentUserSession);
            // A restart on the same device finds no session, so signing out also removed the
            // session file.
            Assert.Null((await AppLayerTests.CreateApplicationAsync(signedIn: false, sameDevice: true)).Engine.UserManager.CurrentUserSession);
        }

        [Fact]
        public async Task TheAccountPageShowsTheAccountAndItsPlanAndChangesThePasswordAndEmailAddress()
        {
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var engine = application.Engine;
            var email = NewEmailAddress();
            await this.server.SignUpAndVerifyAsync(engine, email, PASSWORD);
            // The REST path of the signed-in user's own account, which the account page's script
            // uses as its url.
            var path = "accounts/" + engine.UserManager.CurrentUserSession.UserID;

            var page = await application.Content.RenderWebContent(PageIdentifier.Account);
            var account = await CallAsync("get", path, null);
            var plan = await CallAsync("get", "subscriptions", null);
            // After the password change the old password must fail and the new one succeed.
            var password = await CallAsync("put", path, new { currentPassword = PASSWORD, newPassword = "ame-nochi-hare" });
            // The address change takes effect only once the new address is verified; the final GET
            // then shows it.
            var newEmail = await CallAsync("put", path, new { newEmailAddress = "new-" + email });

            Assert.Contains("var url = \"/api/" + path + "\";", page.Html);
            Assert.Equal(email, (string)account.result.emailAddress);
            Assert.True((bool)plan.success);
            // A new account has no subscriptions, so the plan call succeeds with an empty result.
            Assert.Empty(plan.result);
            Assert.True((bool)password.success);
            Assert.False((await engine.UserManager.LogInAsync(email, PASSWORD, null)).Success);
            Assert.True((await engine.UserManager.LogInAsync(email, "ame-nochi-hare", null)).Success);
            Assert.True((bool)newEmail.success);
            Assert.True((await engine.UserManager.VerifyEmailAddress("new-" + email, this.server.GetMailedVerificationToken("new-" + email), false)).Success);
            Assert.Equal("new-" + email, (string)(await CallAsync("get", path, null)).result.emailAddress);
        }

        [Fact]
        public async Task TheAccountPageRefusesAWrongCurrentPasswordAnInvalidAddressAndAnotherUsersAccount()
        {
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            await this.server.SignUpAndVerifyAsync(application.Engine, NewEmailAddress(), PASSWORD);
            var path = "accounts/" + application.Engine.UserManager.CurrentUserSession.UserID;

            var password = await CallAsync("put", path, new { currentPassword = "not-the-password", newPassword = "ame-nochi-hare" });
            var email = await CallAsync("put", path, new { newEmailAddress = "no-at-sign" });
            // Changing another user's account is refused with a message that says the caller must
            // be logged in.
            var other = await CallAsync("put", "accounts/someone-else", new { newEmailAddress = NewEmailAddress() });

            Assert.Equal("Your current password is incorrect.", (string)password.message);
            Assert.Equal("Please enter a valid e-mail address.", (string)email.message);
            Assert.StartsWith("You must be logged in to change your email address", (string)other.message);
        }

        [Fact]
        public async Task DeleteAccountRemovesTheAccountOnTheServerAndSignsTheDeviceOut()
        {
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var engine = application.Engine;
            var email = NewEmailAddress();
            await this.server.SignUpAndVerifyAsync(engine, email, PASSWORD);
            var userID = engine.UserManager.CurrentUserSession.UserID;

            var page = await application.Content.RenderWebContent(PageIdentifier.DeleteAccount);
            // Tried while the session still exists, so the refusal is about the account, not a
            // missing sign-in.
            var other = await CallAsync("delete", "accounts/someone-else", null);
            var deleted = await CallAsync("delete", "accounts/" + userID, null);

            Assert.Contains("var url = \"/api/accounts/" + userID + "\";", page.Html);
            Assert.Equal("You can only delete the account of the currently logged in user.", (string)other.message);
            Assert.True((bool)deleted.success);
            // After deletion the session is gone in memory, on disk, and the old credentials no
            // longer sign in.
            Assert.Null(engine.UserManager.CurrentUserSession);
            Assert.Null((await AppLayerTests.CreateApplicationAsync(signedIn: false, sameDevice: true)).Engine.UserManager.CurrentUserSession);
            Assert.Equal("The e-mail address or password you entered is incorrect.", (await engine.UserManager.LogInAsync(email, PASSWORD, null)).Message);
        }

        [Fact]
        public async Task AnExpiredSessionIsReauthenticatedAtTheNextSyncAndARefusalSendsTheUserToSignIn()
        {
            this.server.PointAtServer();
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            var engine = application.Engine;
            await this.server.SignUpAndVerifyAsync(engine, NewEmailAddress(), PASSWORD);
            await engine.DataStore.DeviceSettings.SetDevicePreferenceAsync(Constants.Preferences.DEVICE_CONTENT_DOWNLOAD_SETTING, DeviceDownloadSetting.None.ToString());
            var expired = engine.UserManager.CurrentUserSession;
            // The session object is changed in place to have expired a minute ago before the sync
            // runs.
            expired.Expires = DateTimeOffset.UtcNow.AddMinutes(-1);

            var sync = await StandInServerFixture.SyncAsync(engine, new SyncManagerSyncOptions());
            var renewed = engine.UserManager.CurrentUserSession;

            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, sync.Status);
            // A new token with a future expiry shows the sync signed the user in again.
            Assert.NotEqual(expired.Token, renewed.Token);
            Assert.True(renewed.Expires > DateTimeOffset.UtcNow);

            // Expired again, with a reauthentication token the server refuses: the sync page
            // tells its script to go to sign-in.
            renewed.Expires = DateTimeOffset.UtcNow.AddMinutes(-1);
            // A reauthentication token the server refuses, so renewing the expired session fails
            // this time.
            renewed.ReauthenticationToken = "0dead";
            // Null until the page is rendered; the handler only reacts to statuses of this
            // channel.
            string channel = null;
            // RunContinuationsAsynchronously keeps the awaiting test code from running inside the
            // StatusPosted handler on the posting thread.
            var redirected = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            // SYNC_IN_PROGRESS updates are skipped; the first other code on the channel is the
            // result.
            Action<StatusManager.Status> onPosted = s => { if (s.ChannelID == channel && s.Code != StatusManager.StatusCodes.SYNC_IN_PROGRESS) redirected.TrySetResult(s.Code); };
            // Subscribed before the page is rendered so no status is missed, and removed in
            // finally because the event is static and would outlive this test.
            StatusManager.StatusPosted += onPosted;
            try
            {
                var page = await application.Content.RenderWebContent(PageIdentifier.Synchronize);
                // The channel ID the page's script would open, taken from its
                // StatusHelper.openChannel call.
                channel = Regex.Match(page.Html, @"StatusHelper\.openChannel\(""([^""]+)""").Groups[1].Value;
                await SatoriProtocolHandler.HandleRestApiCallAsync("satori://api/post/status/open-channel-requests/" + channel + "#1");

                Assert.Equal(StatusManager.StatusCodes.REDIRECT_TO_SIGN_IN, await redirected.Task.WaitAsync(TimeSpan.FromSeconds(30)));
            }
            finally
            {
                StatusManager.StatusPosted -= onPosted;
            }
        }

        #region Helpers

        internal static string NewEmailAddress()
        {
            // The "N" format gives 32 hex digits without hyphens, so every call yields a new
            // address.
            return "reader-" + Guid.NewGuid().ToString("N") + "@mail.example";
        }

        /// <summary>The verification link the server printed for the address, as the user opens it.</summary>
        string MailedLink(string emailAddress)
        {
            // The address appears percent-encoded in the link, so it is matched through
            // Uri.EscapeDataString; of several links for it the last in the mail text is taken.
            return Regex.Matches(this.server.Mail.ToString(), @"https://host\.example/VerifyEmail\?\S+").Select(m => m.Value).Last(link => link.Contains(Uri.EscapeDataString(emailAddress)));
        }

        /// <summary>The page's ajax call through SatoriProtocolHandler, and its parsed answer.</summary>
        internal static Task<dynamic> CallAsync(string verb, string path, object body)
        {
            // The body goes as JSON, or as null for calls without one.
            return CatalogueTests.ApiAsync(verb, path, body == null ? null : JsonConvert.SerializeObject(body));
        }

        /// <summary>Starts BrowserActivity with the intent and returns its web view once a page shows.</summary>
        internal static WebView Launch(Intent intent)
        {
            var activity = Activity.Launch(intent);
            var webView = activity.FindViewById<WebView>(Resource.Id.web_view);
            // Returns only once the web view has some HTML.
            BrowserActivityTests.WaitFor(() => webView.Html != null);
            return webView;
        }

        /// <summary>The call a status page's script makes once it is ready.</summary>
        internal static void OpenStatusChannel(WebView webView, string channelID)
        {
            webView.CallJavascriptInterface("SatoriReaderJavaScriptInterface", "HandleSatoriProtocolCall", "satori://api/post/status/open-channel-requests/" + channelID + "#1");
        }

        #endregion
    }
}
