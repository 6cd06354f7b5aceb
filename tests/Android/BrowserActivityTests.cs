/*
 * Drives BrowserActivity through a fresh, signed-out app. Before each test, InitializeAsync
 * rebuilds the application through AppLayerTests, clears the main navigation stack, launches the
 * activity and waits until its web view has HTML; DisposeAsync then takes the activity down. The
 * tests read that HTML, tap links found in it, call the page's JavaScript interface and press
 * Back. They then check NavigationManager.Main, the scripts the web view evaluated, and the
 * dialogs and finished activities that Device records.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Webkit;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.Tests.Mobile;
using SatoriReaderMobile.Droid;
using Xunit;

namespace QuaviLio.Tests.Android
{
    /// <summary>
    /// BrowserActivity on the Android stand-in, started as the device starts it, with no session.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class BrowserActivityTests : IAsyncLifetime
    {
        /// <summary>
        /// Text that marks the Welcome page in the web view's HTML; SIGN_IN_MARK does the same for
        /// the sign-in page.
        /// </summary>
        static readonly string WELCOME_MARK = "welcome-anonymous-content";
        static readonly string SIGN_IN_MARK = "I forgot my password";

        BrowserActivity activity;
        WebView webView;

        public async Task InitializeAsync()
        {
            await AppLayerTests.CreateApplicationAsync(signedIn: false);
            await NavigationManager.Main.ClearAsync();

            this.activity = (BrowserActivity)Activity.Launch(new Intent(Application.Context, typeof(BrowserActivity)));
            this.webView = this.activity.FindViewById<WebView>(Resource.Id.web_view);
            // The tests read webView.Html at once, so setup does not return until some page has
            // loaded.
            WaitFor(() => this.webView.Html != null);
        }

        public Task DisposeAsync()
        {
            // Runs the activity's teardown in lifecycle order: pause, then stop, then destroy.
            this.activity.PerformPause();
            this.activity.PerformStop();
            this.activity.PerformDestroy();
            return Task.CompletedTask;
        }

        [Fact]
        public void StartsOnTheWelcomePageAndFollowsItsSignInLink()
        {
            Assert.Contains(WELCOME_MARK, this.webView.Html);
            Assert.Equal(PageIdentifier.Welcome, NavigationManager.Main.Current.PageIdentifier);

            // TapLink's result is asserted, so a link that could not be followed fails here rather
            // than at the timeout below.
            Assert.True(this.webView.TapLink(SignInLink(this.webView.Html)));
            WaitFor(() => this.webView.Html.Contains(SIGN_IN_MARK));

            Assert.Equal(PageIdentifier.SignIn, NavigationManager.Main.Current.PageIdentifier);
            // The Welcome page stays beneath the sign-in page, so Back is possible.
            Assert.True(NavigationManager.Main.CanGoBack);
        }

        [Fact]
        public void APageScriptCallIsAnsweredWithAScriptHoldingTheControllersResult()
        {
            var configuration = Application.Context.Resources.Configuration;
            // Night mode on the shared configuration is what makes the system-theme call answer
            // Dark; the finally block sets NightNo back for the tests that follow.
            configuration.UiMode = UiMode.NightYes;
            try
            {
                // The part after # is the call's ID; ReadResult below is given the same ID,
                // quoted, to pick the answer out of the script.
                this.webView.CallJavascriptInterface("SatoriReaderJavaScriptInterface", "HandleSatoriProtocolCall", "satori://api/get/system-theme#7");
                WaitFor(() => this.webView.EvaluatedScripts.Any(s => s.Contains("onSimulatedRestCallComplete")));
            }
            finally
            {
                configuration.UiMode = UiMode.NightNo;
            }

            // Single also fails the test unless exactly one answer script was evaluated.
            var answer = AppLayerTests.ReadResult(this.webView.EvaluatedScripts.Single(s => s.Contains("onSimulatedRestCallComplete")), "\"7\"");
            Assert.True((bool)answer.success);
            Assert.Equal("Dark", (string)answer.result);
        }

        [Fact]
        public async Task BackReturnsToThePreviousPageAndAtTheFirstAsksBeforeExiting()
        {
            this.webView.TapLink(SignInLink(this.webView.Html));
            WaitFor(() => this.webView.Html.Contains(SIGN_IN_MARK));
            // A navigation within half a second of the last one is dropped, as a double press would be.
            await Task.Delay(600);

            this.activity.PerformBackPressed();
            WaitFor(() => this.webView.Html.Contains(WELCOME_MARK));
            // Welcome was the first page, so once Back returns to it there is nowhere left to go
            // back to.
            Assert.False(NavigationManager.Main.CanGoBack);

            // Back on the first page asks for confirmation instead of finishing, so the activity
            // must not be finished until the positive button is pressed.
            this.activity.PerformBackPressed();
            Looper.MainLooper.WaitUntilIdle(TimeSpan.FromSeconds(30));
            var dialog = Device.ShownDialogs.Last();
            Assert.Equal("Exit Satori Reader?", dialog.Title);
            Assert.DoesNotContain(this.activity, Device.FinishedActivities);

            dialog.PressButton(DialogButtonType.Positive);
            Assert.Contains(this.activity, Device.FinishedActivities);
        }

        /// <summary>
        /// The url the Welcome page's sign-in button hands to the app.
        /// </summary>
        static string SignInLink(string html)
        {
            // Takes the first quoted argument of NavigationHelper.navigate inside the page's
            // signIn function; when nothing matches, Groups[1].Value is an empty string.
            return Regex.Match(html, @"function signIn\(\) \{\s*NavigationHelper\.navigate\(""([^""]+)""").Groups[1].Value;
        }

        /// <summary>
        /// Waits until the app is idle on the UI thread and the condition holds (work on the thread
        /// pool shows only once it posts back to the UI thread).
        /// </summary>
        internal static void WaitFor(Func<bool> condition)
        {
            // Each round pumps the main looper until it is idle, and no new round starts after 30
            // seconds. The condition is checked once more at the end, so a timeout fails the test
            // instead of returning quietly.
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                Looper.MainLooper.WaitUntilIdle(TimeSpan.FromSeconds(30));
            }
            Assert.True(condition());
        }
    }
}
