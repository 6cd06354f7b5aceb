/*
 * Drives the app's subscription flow through its local API calls: products and purchases are
 * placed in the billing plugin's test-only lists, then the plans, subscribe and restore calls are
 * made, and their answers, the engine's log, the data-store queue and the user session are
 * checked. Each test starts from a newly signed-up account with the server URL prefix pointed at
 * the fixture's server. Dispose empties both billing lists and repoints the prefix so that no
 * product or purchase carries over into the next test. The collection attribute keeps these tests
 * from running in parallel with the other tests that change the same environment variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using Plugin.InAppBilling;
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
    /// The subscription jobs: the Subscribe page and its plans, purchase and restore through the
    /// billing stand-in (unpaid unless a test places a purchase), the queue of purchases awaiting the
    /// server, the Modify Subscription page and the /subscribe link.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class SubscriptionsTests : IDisposable
    {
        /// <summary>
        /// Every account the tests sign up shares this password; each account gets a new email
        /// address.
        /// </summary>
        static readonly string PASSWORD = "kasa-to-ame";
        // The key SubscriptionManagerBase keeps its queue under in the data store.
        static readonly string QUEUE_KEY = "PurchasesAwaitingServerRegistration";
        /// <summary>
        /// The tests look for the server's refusal in the engine's log, because the subscribe
        /// answer reports only the store's side of the purchase.
        /// </summary>
        static readonly string REFUSAL = "The purchase could not be confirmed with the store";

        readonly StandInServerFixture server;

        public SubscriptionsTests(StandInServerFixture server)
        {
            this.server = server;
        }

        public void Dispose()
        {
            // The products and purchases live on the static plugin instance shared by all tests,
            // so a later test would find plans or purchases it never placed unless they are
            // cleared here.
            CrossInAppBilling.Current.TestOnlyPurchases.Clear();
            CrossInAppBilling.Current.TestOnlyProducts.Clear();
            // Points the prefix back at the fixture's server after every test, as
            // PurchaseWithTheServerDownAsync also does after its own call.
            this.server.PointAtServer();
        }

        [Fact]
        public async Task TheSubscribePageShowsItsFinePrintAndOfTheServersPlansOnlyThoseTheStorePrices()
        {
            var application = await this.StartSignedUpAsync();
            await SyncAsync(application.Engine);

            var page = await application.Content.RenderWebContent(PageIdentifier.Subscribe);
            // This call comes before any product is placed, so the list is empty: only plans the
            // store prices are returned.
            var unpriced = await AccountsTests.CallAsync("get", "plans", null);
            // An introductory price of "¥0" still counts, so the plan below reports
            // hasIntroductoryPrice as true.
            PlaceProduct("yearly", "¥12,000", "¥0");
            var priced = await AccountsTests.CallAsync("get", "plans", null);

            Assert.Contains("ajax.send(\"GET\", \"/api/plans\"", page.Html);
            Assert.Contains("<p class=\"fine-print-headline\">Google Play Policy</p>", page.Html);
            Assert.True((bool)unpriced.success);
            Assert.Empty(unpriced.result);
            var plan = Assert.Single(priced.result);
            Assert.Equal("yearly", (string)plan.id);
            Assert.Equal("¥12,000", (string)plan.localizedPrice);
            Assert.True((bool)plan.hasIntroductoryPrice);
        }

        [Fact]
        public async Task WithTheStoreUnpaidAPurchaseIsCanceledAnUnpricedPlanIsNotFoundAndThereIsNothingToRestore()
        {
            var application = await this.StartSignedUpAsync();
            PlaceProduct("monthly", "¥1,200", null);

            // Subscribing before any plans call fails with "no available plans", so the get on
            // plans must come first for the later posts to reach the store.
            var beforePlans = await AccountsTests.CallAsync("post", "subscriptions/monthly", null);
            await AccountsTests.CallAsync("get", "plans", null);
            // Monthly is priced but has no purchase placed, so the store completes nothing and the
            // answer reports a cancellation.
            var canceled = await AccountsTests.CallAsync("post", "subscriptions/monthly", null);
            // No product was placed for yearly, so it is absent from the loaded plans.
            var unpriced = await AccountsTests.CallAsync("post", "subscriptions/yearly", null);
            // A post without a plan id restores purchases, and there are none to restore.
            var restored = await AccountsTests.CallAsync("post", "subscriptions", null);

            Assert.StartsWith("Encountered an unexpected error while attempting to subscribe: There were no available plans.", (string)beforePlans.message);
            Assert.False((bool)canceled.success);
            Assert.Equal("The subscription process was canceled.", (string)canceled.message);
            Assert.StartsWith("Encountered an unexpected error while attempting to subscribe: Could not find the specified plan.", (string)unpriced.message);
            Assert.StartsWith("No subscriptions were restored.", (string)restored.message);
            Assert.False(application.Engine.UserManager.CurrentUserSession.HasActiveSubscription);
            Assert.Empty((await AccountsTests.CallAsync("get", "subscriptions", null)).result);
        }

        [Fact]
        public async Task AStorePurchaseIsAcknowledgedQueuedAndSentAndLeavesTheQueueWhenTheServerRefusesIt()
        {
            var application = await this.StartSignedUpAsync();
            var purchase = PlacePurchase("monthly");
            // Loads the plan list. Without this call, the subscribe call below fails with no
            // available plans.
            await AccountsTests.CallAsync("get", "plans", null);

            var answer = await AccountsTests.CallAsync("post", "subscriptions/monthly", null);

            // SubscribeAsync reports the store's purchase; the server's refusal is only logged.
            Assert.Equal("Success! Thank you very much for your subscription. You now have full access to Satori Reader.", (string)answer.message);
            // The store side acknowledges the purchase even though the server later refuses it.
            Assert.True(purchase.IsAcknowledged);
            Assert.Contains("Success: False, Message: " + REFUSAL, await application.Engine.Logger.ReadAllText());
            // The refused purchase is dropped from the queue rather than kept for another try, and
            // the session stays unsubscribed.
            Assert.Empty(await QueuedAsync(application.Engine));
            Assert.False(application.Engine.UserManager.CurrentUserSession.HasActiveSubscription);
        }

        [Fact]
        public async Task APurchaseTheServerCouldNotBeReachedForStaysQueuedAndASyncSendsItOncePerHourUnlessForced()
        {
            var application = await this.StartSignedUpAsync();
            var engine = application.Engine;
            PlacePurchase("monthly");
            await AccountsTests.CallAsync("get", "plans", null);

            // The store purchase succeeds but sending it to the server fails, so the purchase
            // stays in the queue under QUEUE_KEY.
            var unreached = await this.PurchaseWithTheServerDownAsync("monthly");
            Assert.StartsWith("Encountered an unexpected error while attempting to subscribe:", (string)unreached.message);
            Assert.Equal("monthly", Assert.Single(await QueuedAsync(engine)).ProductId);

            // The first sync sends the queued purchase; the server refuses it and it leaves the
            // queue.
            await SyncAsync(engine);
            Assert.Empty(await QueuedAsync(engine));
            Assert.Contains("Success: False, Message: " + REFUSAL, await engine.Logger.ReadAllText());

            // Within the hour only a forced sync tries again.
            await this.PurchaseWithTheServerDownAsync("monthly");
            await SyncAsync(engine);
            // The ordinary sync left the second queued purchase where it was.
            Assert.Single(await QueuedAsync(engine));
            // ForceUserDataSync sends the purchase anyway, and the refusal empties the queue
            // again.
            await SyncAsync(engine, new SyncManagerSyncOptions { ForceUserDataSync = true });
            Assert.Empty(await QueuedAsync(engine));
            Assert.False(engine.UserManager.CurrentUserSession.HasActiveSubscription);
        }

        [Fact]
        public async Task TheSubscribeLinkStartsTheAppOnSynchronizeWhichSendsAnUnpaidUserToSubscribe()
        {
            var application = await this.StartSignedUpAsync();
            // With downloads off, the sync that the link starts finishes without fetching any
            // articles.
            await application.Engine.DataStore.DeviceSettings.SetDevicePreferenceAsync(Constants.Preferences.DEVICE_CONTENT_DOWNLOAD_SETTING, DeviceDownloadSetting.None.ToString());
            // Starting from an empty main history makes the link the app's first navigation, so it
            // opens Synchronize with Subscribe as the target.
            await NavigationManager.Main.ClearAsync();

            var webView = AccountsTests.Launch(new Intent(Application.Context, typeof(BrowserActivity)).SetData(global::Android.Net.Uri.Parse("https://host.example/subscribe")));
            Assert.Equal(PageIdentifier.Subscribe, NavigationManager.Main.Target.Identifier);
            // The channel id is read from the page's own openChannel call, so the test opens the
            // same status channel the page would.
            var channel = Regex.Match(webView.Html, @"StatusHelper\.openChannel\(""([^""]+)""").Groups[1].Value;
            AccountsTests.OpenStatusChannel(webView, channel);
            BrowserActivityTests.WaitFor(() => webView.EvaluatedScripts.Any(s => s.Contains("onStatusUpdate(\"done\"")));
            var subscribe = HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Subscribe);
            // Once the status is done, the page's script navigates to Subscribe after a one-second
            // timeout; the test taps that link itself instead of waiting.
            Assert.Contains("NavigationHelper.navigate(\"" + subscribe + "\"); }, 1000);", webView.Html);

            webView.TapLink(subscribe);
            BrowserActivityTests.WaitFor(() => webView.Html.Contains("<h1 class=\"subscribe\">Subscribe</h1>"));
            // Showing Subscribe uses up the target, so it is null afterwards.
            Assert.Null(NavigationManager.Main.Target);
            // Turns background sync off so it does not keep running after the test.
            application.Engine.SyncManager.BackgroundSyncEnabled = false;
        }

        [Fact]
        public async Task TheAccountPagesModifySubscriptionLinkShowsEachProvidersWayToChangeIt()
        {
            var application = await this.StartSignedUpAsync();
            var account = await application.Content.RenderWebContent(PageIdentifier.Account);
            // The Account page carries a URL template with an escaped {PROVIDER} placeholder;
            // ShowAsync fills it with each provider and renders the page it names.
            var template = Regex.Match(account.Html, @"var urlTemplate = ""([^""]+)""").Groups[1].Value;

            async Task<string> ShowAsync(string provider) => (await application.Content.RenderWebContent(template.Replace(Uri.EscapeDataString("{PROVIDER}"), provider))).Html;

            Assert.Contains("<a href=\"" + HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Subscribe) + "\">Subscribe Now</a>", account.Html);
            Assert.Contains("open the Google Play Store app", await ShowAsync("Google"));
            Assert.Contains("open Settings on your device, tap your name, then Subscriptions", await ShowAsync("Apple"));
            Assert.Contains("sign in to your account on our web site", await ShowAsync("Stripe"));
        }

        #region Helpers

        /// <summary>A fresh app with a new account signed up, verified and signed in.</summary>
        async Task<SatoriReaderApplication> StartSignedUpAsync()
        {
            // The prefix is pointed at the server before the app is created, so the new engine
            // talks to the fixture's server.
            this.server.PointAtServer();
            // The app starts signed out; SignUpAndVerifyAsync then creates and verifies the new
            // account.
            var application = await AppLayerTests.CreateApplicationAsync(signedIn: false);
            await this.server.SignUpAndVerifyAsync(application.Engine, AccountsTests.NewEmailAddress(), PASSWORD);
            return application;
        }

        /// <summary>A sync to its end, with no content downloads.</summary>
        static async Task SyncAsync(SatoriReaderEngine engine, SyncManagerSyncOptions options = null)
        {
            // Downloads are off so the sync fetches no content; the assert fails the test on any
            // final status other than success.
            await engine.DataStore.DeviceSettings.SetDevicePreferenceAsync(Constants.Preferences.DEVICE_CONTENT_DOWNLOAD_SETTING, DeviceDownloadSetting.None.ToString());
            Assert.Equal(SyncManagerProgress.SyncStatus.CompletedSuccessfully, (await StandInServerFixture.SyncAsync(engine, options ?? new SyncManagerSyncOptions())).Status);
        }

        async Task<dynamic> PurchaseWithTheServerDownAsync(string planID)
        {
            // Points the app at an unreachable prefix for this one call; the finally block
            // repoints it even if the call throws.
            Environment.SetEnvironmentVariable("SATORI_SERVER_URL_PREFIX", "http://127.0.0.1:1");
            try
            {
                return await AccountsTests.CallAsync("post", "subscriptions/" + planID, null);
            }
            finally
            {
                this.server.PointAtServer();
            }
        }

        /// <summary>A product the billing stand-in offers, with its store prices.</summary>
        static void PlaceProduct(string productID, string price, string introductoryPrice)
        {
            // Adds the product to the static list that Dispose clears; the plans call returns only
            // ids present here.
            CrossInAppBilling.Current.TestOnlyProducts.Add(new InAppBillingProduct { ProductId = productID, LocalizedPrice = price, AndroidExtras = new InAppBillingProductAndroidExtras { LocalizedIntroductoryPrice = introductoryPrice } });
        }

        /// <summary>The product and a purchase of it that the billing stand-in completes.</summary>
        static InAppBillingPurchase PlacePurchase(string productID)
        {
            PlaceProduct(productID, "¥1,200", null);
            // Each purchase gets a fresh id and token, so two purchases in one test never share
            // them. The Purchased state is what lets the subscribe call complete.
            var purchase = new InAppBillingPurchase { Id = "GPA." + Guid.NewGuid().ToString("N"), ProductId = productID, PurchaseToken = Guid.NewGuid().ToString("N"), State = PurchaseState.Purchased, TransactionDateUtc = DateTime.UtcNow };
            CrossInAppBilling.Current.TestOnlyPurchases.Add(purchase);
            return purchase;
        }

        static async Task<List<InAppBillingPurchase>> QueuedAsync(SatoriReaderEngine engine)
        {
            // The queue is stored as a JSON array, and a missing key reads as an empty list rather
            // than null.
            return JsonConvert.DeserializeObject<List<InAppBillingPurchase>>(await engine.DataStore.GetValueAsync(QUEUE_KEY) ?? "[]");
        }

        #endregion
    }
}
