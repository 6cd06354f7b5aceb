using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using System.IO;
using System.Globalization;
using System.Runtime.CompilerServices;
using Android.OS;
using Android.App;
using Android.Content.PM;
using AndroidX.AppCompat.App;
using AndroidX.Core.View;
using AndroidX.Media;


using Android.Support.V4.Media.Session;
using AndroidX.Core.App;
using AndroidX.AppCompat.Widget;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Android.Util;
using Android.Provider;
using Android.Widget;
using Xamarin.Essentials;
using Android.Support.V4.Media;
using Android.Net;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.Meltetec.Common;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace SatoriReaderMobile.Droid
{
    /// <summary>
    /// View intents for http and https URLs on the listed hosts and path prefixes open this
    /// activity with intent.Data set, which HasSpecialIntent treats as a deep link. With SingleTask
    /// launch mode, such an intent reaches a running instance through OnNewIntent instead of
    /// creating a new one. Orientation and screen size changes are declared as handled, so rotating
    /// the device does not recreate the activity.
    /// </summary>
    [IntentFilter(
        new[] { global::Android.Content.Intent.ActionView },
        Categories = new[] { global::Android.Content.Intent.CategoryDefault, global::Android.Content.Intent.CategoryBrowsable },
        DataHosts = new[] { "host.example", "www.host.example" },
        DataPathPrefixes = new[] { "/VerifyEmail", "/verifyemail", "/signin/magic", "/subscribe" },
        DataSchemes = new[] { "http", "https" },
        AutoVerify = true)]
    [Activity(Label = "Satori Reader", Icon = "@mipmap/ic_launcher", Theme = "@style/MyTheme.Splash", MainLauncher = true, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize, LaunchMode = global::Android.Content.PM.LaunchMode.SingleTask, Exported = true)]
    public class BrowserActivity : AppCompatActivity
    {
        #region Constants

        // Bundle key recording whether the splash fade has finished, so that a recreated activity
        // can hide the splash at once.
        protected static readonly string INSTANCE_STATE_TRANSITIONED_FROM_SPLASH = "TransitionedFromSplash";

        // Extra holding a protocol URL; ProcessNavigationRequest sets it when starting the modal
        // activity, and RenderContentForIntent renders it.
        public static readonly string INTENT_SATORI_PROTOCOL_URL = "INTENT_SATORI_PROTOCOL_URL";
        // Extra holding an article instance code. RenderContentForIntent renders that Article
        // page, and both IsIntentToReturn helpers compare it with the current history item.
        public static readonly string INTENT_RETURN_FROM_NOW_PLAYING_NOTIFICATION_FOR_SINGLE_ARTICLE_CODE = "INTENT_RETURN_FROM_NOW_PLAYING_NOTIFICATION_FOR_SINGLE_ARTICLE_CODE";
        public static readonly string INTENT_RETURN_FROM_NOW_PLAYING_NOTIFICATION_FOR_CONTINUOUS_ARTICLE_CODE = "INTENT_RETURN_FROM_NOW_PLAYING_NOTIFICATION_FOR_CONTINUOUS_ARTICLE_CODE";

        // Component name passed to the logger with each error logged here.
        public static readonly string COMPONENT_NAME = "BrowserActivity";

        #endregion

        #region Public Properties

        // When true, OnCreateAsync creates a separate secondary history instead of using the
        // shared main one, and Back with no history left closes the activity instead of asking
        // whether to exit.
        public virtual bool IsModal => false;

        // Set in OnResume and cleared in OnPause; audio state updates are ignored while it is
        // false.
        public bool IsForeground { get; private set; }

        #endregion

        #region Protected Properties

        // Assigned in OnCreateAsync, after the application object exists; it is null until then.
        protected ContentManager contentManager;
        protected NavigationManager navigationManager;

        protected WebView webView;
        protected ImageView imgSnapshot;
        protected RelativeLayout pnlSplash;

        // Becomes true only when the splash fade ends. It decides whether
        // PerformPostPageLoadAnimation fades the splash or the snapshot, and it survives
        // recreation through the instance state.
        protected bool transitionedFromSplash = false;
        // Page identifier of the content most recently handed to the web view. The audio handler
        // uses it to decide whether to redirect or to forward playback state.
        protected PageIdentifier currentlyShowingPage;

        // Starts at the type's default, which lies far in the past, so the first navigation is
        // never throttled.
        protected DateTimeOffset lastNavigationStarted;
        // Set by NavigateAsync and cleared when the snapshot fade starts. While it is set, scroll
        // events are not written to the history item, so offsets from the page that is loading do
        // not overwrite the saved position.
        protected bool webViewIsNavigating;

        // Created in OnCreate, set up in each OnStart and torn down in OnDestroy.
        protected AudioPlayerClient audio;

        #endregion

        #region Activity Lifecycle and UI Events

        // Because the method is async void, the framework's OnCreate returns at the first await.
        // The views, callbacks and event handlers are therefore all attached synchronously, before
        // any content is loaded.
        protected override async void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);

            SetContentView(Resource.Layout.activity_browser);

            webView = FindViewById<WebView>(Resource.Id.web_view);
            imgSnapshot = FindViewById<ImageView>(Resource.Id.img_snapshot);
            pnlSplash = FindViewById<RelativeLayout>(Resource.Id.pnl_splash);

            // The callbacks must be registered before the first page loads, or its page-loaded
            // signal would be missed and the splash would never fade.
            ConfigureWebView(webView);

            audio = new AudioPlayerClient(this);
            audio.AudioLoaded += Audio_AudioLoaded;
            audio.AudioPlaybackStateChanged += Audio_AudioPlaybackStateChanged;

            // StatusPosted is a static event, so the handler is removed in OnDestroy; otherwise
            // the event would keep a reference to the destroyed activity.
            StatusManager.StatusPosted += StatusManager_StatusPosted;

            await OnCreateAsync(savedInstanceState);
        }

        // Runs the part of creation that has to await: setting up the application, choosing the
        // history, rendering the first page and recording it.
        protected async Task OnCreateAsync(Android.OS.Bundle savedInstanceState)
        {
            try
            {
                // Only the first activity in a process builds the application and its file
                // manager, environment, logger and subscription manager; later activities reuse
                // SatoriReaderApplication.Current.
                if (SatoriReaderApplication.Current == null)
                {
                    var fileManager = new AndroidSimpleFileManager(this);
                    var environment = new AndroidEnvironment(this);
                    var logger = await AndroidLogger.CreateAsync(fileManager, environment.BuildNumber);
                    var subscriptionManager = new AndroidSubscriptionManager(logger);
                    await SatoriReaderApplication.CreateAsync(fileManager, environment, subscriptionManager, logger);
                }
            }
            catch (Exception ex)
            {
                // A creation error is written to the console, and execution carries on to the
                // lines below.
                System.Console.WriteLine(ex.Message);
            }

            contentManager = SatoriReaderApplication.Current.Content;
            // A modal activity gets its own secondary history, so its pages are kept out of the
            // main history.
            navigationManager = IsModal ? NavigationManager.CreateSecondary() : NavigationManager.Main;

            // Has to run after navigationManager is assigned, because RenderContentForIntent reads
            // navigationManager.Current.
            var content = await RenderContentForIntent(Intent);

            LoadWebContent(content);

            // The page is added to history only after loading has been started, using the
            // identifier and parameters from the render result.
            await navigationManager.AddAsync(content.PageIdentifier, content.Parameters);
        }


        // Intents without a data URI, such as a return from the audio notification, leave the
        // displayed page as it is. Because LoadWebContent is called directly, a deep link opened
        // here does not add a history item.
        protected override async void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            try
            {
                // Deep links that arrive when the single-task activity is reused replace the
                // displayed page.
                if (HasSpecialIntent(intent))
                {
                    if (audio != null)
                    {
                        // Playback is paused before the deep-link page replaces the current one.
                        audio.Pause();
                    }

                    var content = await RenderContentForIntent(intent);
                    LoadWebContent(content);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Errors from the logging call itself are swallowed, so OnNewIntent cannot
                    // throw out of an async void method.
                    await SatoriReaderApplication.Current.Engine.Logger.LogErrorAsync(ex, COMPONENT_NAME, "Unexpected error handling OnNewIntent. {0}", ex.Message);
                }
                catch { }
            }
        }


        protected override void OnStart()
        {
            base.OnStart();

            if (audio != null)
            {
                // SetUp runs on each start, pairing with the TearDown in OnDestroy.
                audio.SetUp();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            if (audio != null)
            {
                audio.TearDown();
            }

            // Unsubscribed before the base call, matching the subscription made in OnCreate.
            StatusManager.StatusPosted -= StatusManager_StatusPosted;

            base.OnDestroy();
        }

        protected override void OnPause()
        {
            base.OnPause();
            IsForeground = false;
        }

        protected override void OnResume()
        {
            base.OnResume();
            IsForeground = true;
        }


        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Only the splash flag is saved; the navigation history lives in NavigationManager.
            outState.PutBoolean(INSTANCE_STATE_TRANSITIONED_FROM_SPLASH, transitionedFromSplash);
        }

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);

            // GetBoolean returns false when the key is missing, so only a saved true changes any
            // state.
            var value = savedInstanceState.GetBoolean(INSTANCE_STATE_TRANSITIONED_FROM_SPLASH);
            if (value)
            {
                transitionedFromSplash = value;

                if (pnlSplash != null)
                {
                    // Once the flag is true, PerformPostPageLoadAnimation takes the snapshot
                    // branch and never fades the splash, so the splash is hidden here directly.
                    pnlSplash.Visibility = ViewStates.Gone;
                }
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }

        [Obsolete("Need to update this to the new way of handling back events.")]
        public override async void OnBackPressed()
        {
            ThreadReporter.DebugBreakIfNotMainThread("OnBackPressed");

            if (navigationManager.CanGoBack)
            {
                // The throttle is checked before GoBackAsync. If it were left to NavigateAsync
                // alone, the history would be popped but the page would stay the same.
                if (NavigationStartedTooRecently())
                {
                    return;
                }

                var history = await navigationManager.GoBackAsync();
                var prerendered = await contentManager.PrerenderWebContent(history.PageIdentifier, history.Parameters);
                // History creation is suppressed because the item being returned to is already in
                // the history.
                await NavigateAsync(prerendered, true, true);
            }
            else if (IsModal)
            {
                // In a modal activity with no history left, the default Back behaviour finishes
                // the activity.
                base.OnBackPressed();
            }
            else
            {
                // On the main screen with no history, Back shows a confirmation, and only the Exit
                // button calls the default Back handling.
                var alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                alert.SetTitle("Exit Satori Reader?");
                alert.SetMessage("Really exit Satori Reader?");
                alert.SetPositiveButton("Exit", (sender, args) =>
                {
                    base.OnBackPressed();
                });
                alert.SetNegativeButton("Cancel", (sender, args) =>
                {
                    // do nothing
                });

                var dialog = alert.Create();
                dialog.Show();
            }
        }


        #endregion

        #region Intent and Content Loading

        // Picks the content to show for an intent and renders it. The result is the Welcome page
        // whenever rendering fails, and the method throws only if that fallback render throws as
        // well.
        protected async Task<ContentRenderResult> RenderContentForIntent(Intent intent)
        {
            ContentRenderResult content = null;

            try
            {
                // GetStringExtra returns null for a missing extra, which is how the branches below
                // detect each case.
                var satoriProtocolUrl = intent.GetStringExtra(INTENT_SATORI_PROTOCOL_URL);
                var nowPlayingReturnIntentCode = intent.GetStringExtra(INTENT_RETURN_FROM_NOW_PLAYING_NOTIFICATION_FOR_SINGLE_ARTICLE_CODE);

                // A data URI takes priority over every extra. The protocol URL extra then beats
                // the now-playing return code, and the current history item comes before Welcome.
                if (HasSpecialIntent(intent))
                {
                    content = await GetSpecialIntentContentAsync(intent);
                }
                else if (satoriProtocolUrl != null)
                {
                    content = await contentManager.RenderWebContent(satoriProtocolUrl);
                }
                else if (nowPlayingReturnIntentCode != null)
                {
                    // The now-playing code is turned into the single parameter the Article page
                    // expects.
                    var parameters = new Dictionary<string, string>();
                    parameters.Add(PageParameters.ARTICLE_INSTANCE_CODE, nowPlayingReturnIntentCode);
                    content = await contentManager.RenderWebContent(PageIdentifier.Article, parameters);
                }
                else if (navigationManager.Current != null)
                {
                    // this is the case where we're returning from the background and we need to check if we should show a new screen
                    var current = navigationManager.Current;
                    content = await contentManager.RenderWebContent(current.PageIdentifier, current.Parameters);
                }
                else
                {
                    content = await contentManager.RenderWebContent(PageIdentifier.Welcome);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await SatoriReaderApplication.Current.Engine.Logger.LogErrorAsync(ex, COMPONENT_NAME, "Unexpected error in RenderContentForIntent.", ex.Message);
                }
                catch { }

                // Any render failure falls back to the Welcome page. If that render throws too, the
                // exception propagates to the caller.
                content = await contentManager.RenderWebContent(PageIdentifier.Welcome);
            }

            return content;
        }

        // Case-insensitive substring test on the whole URI: a path of /VerifyEmail lowercases to
        // match. It returns false for a null intent or one without data.
        protected bool IsIntentToReturnFromVerifyEmailLink(Intent intent)
        {
            if (intent == null
                || intent.Data == null)
            {
                return false;
            }

            var url = intent.Data;
            return url.ToString().ToLowerInvariant().Contains("/verifyemail");
        }

        // Returns true only if the single-article extra is not blank and the current history item
        // is an Article page whose instance code matches it ignoring case; for example, an extra
        // of ABC matches a parameter of abc.
        protected bool IsIntentToReturnFromAudioNotificationToSameActiveArticlePage(Intent intent)
        {
            var nowPlayingReturnIntentCode = intent.GetStringExtra(INTENT_RETURN_FROM_NOW_PLAYING_NOTIFICATION_FOR_SINGLE_ARTICLE_CODE);
            if (!string.IsNullOrWhiteSpace(nowPlayingReturnIntentCode))
            {
                if (navigationManager.Current != null)
                {
                    if (navigationManager.Current.PageIdentifier == PageIdentifier.Article)
                    {
                        if (navigationManager.Current.Parameters.ContainsKey(PageParameters.ARTICLE_INSTANCE_CODE))
                        {
                            var instanceCode = navigationManager.Current.Parameters[PageParameters.ARTICLE_INSTANCE_CODE];
                            if (instanceCode.ToLowerInvariant() == nowPlayingReturnIntentCode.ToLowerInvariant())
                            {
                                // return back early if the user is just returning back from the audio player notification
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        // For the review page the instance code is not compared: any non-blank single-article
        // extra returns true while the current item is ReviewSrs.
        protected bool IsIntentToReturnFromAudioNotificationToActiveReviewPage(Intent intent)
        {
            var nowPlayingReturnIntentCode = intent.GetStringExtra(INTENT_RETURN_FROM_NOW_PLAYING_NOTIFICATION_FOR_SINGLE_ARTICLE_CODE);
            if (!string.IsNullOrWhiteSpace(nowPlayingReturnIntentCode))
            {
                if (navigationManager.Current != null)
                {
                    if (navigationManager.Current.PageIdentifier == PageIdentifier.ReviewSrs)
                    {
                        // return back early if the user is just returning back from the audio player notification
                        return true;
                    }
                }
            }

            return false;
        }

        // Any data URI counts, whatever its host or path.
        protected bool HasSpecialIntent(Intent intent)
        {
            return intent.Data != null;
        }

        // Maps a deep-link URI to a page by testing lowercase substrings in order: verify email,
        // magic sign-in, subscribe, and otherwise Welcome.
        protected async Task<ContentRenderResult> GetSpecialIntentContentAsync(Intent intent)
        {
            var uri = intent.Data;

            if (uri.ToString().ToLowerInvariant().Contains("/verifyemail"))
            {
                var rawQueryString = uri.Query;

                // GetQueryParameter returns null for an absent key, and such nulls are stored in
                // the parameters as they are.
                var emailAddress = uri.GetQueryParameter(Constants.QueryString.EMAIL_ADDRESS);
                var token = uri.GetQueryParameter(Constants.QueryString.VERIFICATION_TOKEN);
                var isNewUser = uri.GetQueryParameter(Constants.QueryString.IS_NEW_USER);

                var parameters = new Dictionary<string, string>();
                parameters[PageParameters.EMAIL_ADDRESS] = emailAddress;
                parameters[PageParameters.VERIFICATION_TOKEN] = token;
                parameters[PageParameters.IS_NEW_USER] = isNewUser;

                var content = await contentManager.RenderWebContent(PageIdentifier.VerifyEmailAddress, parameters);
                return content;
            }
            else if (uri.ToString().ToLowerInvariant().Contains("/signin/magic"))
            {
                // The magic token is the last path segment; for a path of /signin/magic/xyz it is
                // xyz. With nothing after magic, the token is the word magic itself.
                var token = uri.PathSegments[uri.PathSegments.Count - 1];
                var parameters = new Dictionary<string, string>();
                parameters[PageParameters.MAGIC_TOKEN] = token;

                var content = await contentManager.RenderWebContent(PageIdentifier.SignInMagic, parameters);
                return content;
            }
            else if (uri.ToString().ToLowerInvariant().Contains("/subscribe"))
            {
                // it's a purchase link -> take the user to the subscribe page
                var target = new PageReference(PageIdentifier.Subscribe);
                // Subscription links set a pending target on the main history and render Welcome.
                // This is done even when the current activity is modal.
                NavigationManager.Main.Target = target;

                var content = await contentManager.RenderWebContent(PageIdentifier.Welcome);
                return content;
            }

            // A URI that matches none of the paths above renders Welcome.
            var defaultContent = await contentManager.RenderWebContent(PageIdentifier.Welcome);
            return defaultContent;
        }

        // Local HTML is loaded with the app's asset folder as its base URL, so relative references
        // resolve to bundled files; external content is fetched by URL. In both cases
        // currentlyShowingPage is updated as soon as the load is started, before the page finishes
        // loading.
        protected void LoadWebContent(ContentRenderResult content)
        {
            ThreadReporter.DebugBreakIfNotMainThread("LoadWebContent");

            if (string.IsNullOrEmpty(content.ExternalUrl))
            {
                // local content can be loaded all at once
                webView.LoadDataWithBaseURL("file:///android_asset/", content.Html, "text/html", "utf-8", null);
                currentlyShowingPage = content.PageIdentifier;
            }
            else
            {
                // remote content requires a new navigation
                webView.LoadUrl(content.ExternalUrl);
                currentlyShowingPage = content.PageIdentifier;
            }
        }

        /// <summary>
        /// A navigation within half a second of the last one is dropped, as a double press would be.
        /// </summary>
        private bool NavigationStartedTooRecently()
        {
            // Example: with the last navigation at t, a call at t+300 ms finds t+500 ms later than
            // now and returns true; a call at t+600 ms returns false.
            return lastNavigationStarted.Add(TimeSpan.FromMilliseconds(500)) > DateTimeOffset.UtcNow;
        }

        // Renders a prerendered page into the web view. When animate is true, a snapshot of the
        // old page covers the view until the new one loads; suppressHistoryItemCreation is true
        // when going back.
        private async Task NavigateAsync(ContentPrerenderResult prerendered, bool animate, bool suppressHistoryItemCreation)
        {
            ThreadReporter.DebugBreakIfNotMainThread("NavigateAsync");

            // hack to prevent an exception when the user presses the back button too quickly
            if (NavigationStartedTooRecently())
            {
                System.Console.WriteLine("Last navigation started too recently.");
                return;
            }

            // The timestamp is set before any await, so a second call that arrives while the
            // render is in progress is dropped by the check above.
            lastNavigationStarted = DateTimeOffset.UtcNow;
            webViewIsNavigating = true;

            System.Console.WriteLine("Navigating to: {0}, Suppress History: {1}", prerendered.PageIdentifier, suppressHistoryItemCreation);

            if (animate)
            {
                // The snapshot has to be taken before LoadWebContent replaces the page, so that it
                // shows the old page while the new one loads.
                PerformPrePageLoadSnapshot();
                PerformPrePageLoadAnimation();
            }

            var content = await contentManager.RenderWebContent(prerendered);

            LoadWebContent(content);

            if (!suppressHistoryItemCreation)
            {
                // Forward navigations add the rendered page, with its final parameters, to the
                // history.
                await navigationManager.AddAsync(content.PageIdentifier, content.Parameters);
            }
        }

        // Copies the current page into imgSnapshot and lays it over the web view. This is skipped
        // while the splash is still visible, because the splash already covers the view.
        protected void PerformPrePageLoadSnapshot()
        {
            ThreadReporter.DebugBreakIfNotMainThread("PerformPrePageLoadSnapshot");

            // no animation necessary for the very first page load
            if (pnlSplash.Visibility == ViewStates.Gone)
            {
                webView.PerformHapticFeedback(FeedbackConstants.KeyboardTap);

                imgSnapshot.Visibility = ViewStates.Gone;
                imgSnapshot.TranslationX = 0;
                imgSnapshot.TranslationY = 0;
                imgSnapshot.ScaleX = 1;
                imgSnapshot.ScaleY = 1;
                // Opacity and transforms are reset because the previous post-load fade left the
                // image at alpha 0.
                imgSnapshot.Alpha = 1.0F;

                SnapshotBrowser(webView, imgSnapshot);
                imgSnapshot.Visibility = ViewStates.Visible;

                // Brought to the front so it covers the web view while the new page loads.
                imgSnapshot.BringToFront();
            }
        }

        void PerformPrePageLoadAnimation()
        {
            // Only the main-thread check runs here; no animation is started.
            ThreadReporter.DebugBreakIfNotMainThread("PerformPrePageLoadAnimation");
        }

        // Called by both the JavaScript interface and the web view client when a page loads, and
        // posts its work to the UI thread. Before the splash has faded, it fades the splash over
        // 500 ms; afterwards it restores the saved scroll offset and fades the snapshot over 300
        // ms.
        protected void PerformPostPageLoadAnimation()
        {
            RunOnUiThread(() =>
            {
                if (!transitionedFromSplash)
                {
                    var animationDurationMs = 500;

                    var endAction = new Java.Lang.Runnable(() =>
                    {
                        ThreadReporter.DebugBreakIfNotMainThread("TurnOffSplash");
                        pnlSplash.Visibility = ViewStates.Gone;
                        // The flag is set only when the fade ends, so page loads that arrive
                        // before then take this branch again.
                        transitionedFromSplash = true;
                    });

                    pnlSplash.Animate()
                        .SetDuration(animationDurationMs)
                        .Alpha(0)
                        .WithEndAction(endAction)
                        .Start();
                }
                else
                {
                    if (navigationManager.Current != null)
                    {
                        var scrollY = navigationManager.Current.MostRecentScrollY;
                        // Negative saved offsets are clamped: -5 scrolls to 0, while 240 scrolls
                        // to 240.
                        scrollY = scrollY < 0 ? 0 : scrollY;

                        if (scrollY > 0)
                        {
                            webView.ScrollY = navigationManager.Current.MostRecentScrollY;
                        }
                        else
                        {
                            webView.ScrollY = 0;
                        }
                    }

                    var animationDurationMs = 300;
                    var action = new Java.Lang.Runnable(() =>
                    {
                        ThreadReporter.DebugBreakIfNotMainThread("TurnOffSnapshot");
                        imgSnapshot.Visibility = ViewStates.Invisible;
                    });

                    imgSnapshot.Animate()
                        .SetDuration(animationDurationMs)
                        .Alpha(0)
                        .WithEndAction(action)
                        .Start();

                    // Cleared as soon as the scroll is restored and the fade begins, so scroll
                    // tracking starts again without waiting for the fade to end.
                    webViewIsNavigating = false;
                }
            });
        }

        // Pauses audio, ignoring any error, then prerenders the URL on a background task to choose
        // the destination: a modal activity, an external browser, or an in-place navigation.
        protected void ProcessNavigationRequest(string url)
        {
            try
            {
                audio?.Pause();
            }
            catch { }

            Task.Factory.StartNew(async () =>
            {
                var prerendered = await contentManager.PrerenderWebContent(url);

                if (prerendered.ShouldRenderModally)
                {
                    // The URL is passed in the extra that RenderContentForIntent reads as a
                    // protocol URL.
                    var intent = new Intent(Android.App.Application.Context, typeof(ModalBrowserActivity));
                    intent.PutExtra(INTENT_SATORI_PROTOCOL_URL, url);
                    StartActivity(intent);
                }
                else if (prerendered.ShouldOpenInExternalBrowser && !string.IsNullOrWhiteSpace(prerendered.ExternalUrl))
                {
                    // An external URL is opened only if it is not blank; otherwise the request
                    // falls through to in-place navigation.
                    var intent = new Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(prerendered.ExternalUrl));
                    StartActivity(intent);
                }
                else
                {
                    // Only this branch moves back to the UI thread, because NavigateAsync changes
                    // views and checks that it runs on the main thread.
                    RunOnUiThread(async () =>
                    {
                        await NavigateAsync(prerendered, true, false);
                    });
                }
            });
        }

        // Awaits the protocol handler's response script on the UI thread and runs it in the given
        // web view, which delivers the simulated REST result to the page.
        protected void ProcessSimulatedApiCall(WebView webview, string url)
        {
            RunOnUiThread(async () =>
            {
                var script = await SatoriProtocolHandler.HandleRestApiCallAsync(url);
                webview.EvaluateJavascript(script, null);
            });
        }

        #endregion

        #region Audio Player Loading

        protected void ProcessAudioActionRequest(string url)
        {
            // Protocol URLs for audio actions from the page are passed straight to the audio
            // client.
            audio.ProcessSatoriReaderProtocolUrl(url);
        }

        private void Audio_AudioLoaded()
        {
            RunOnUiThread(() =>
            {
                // The call is wrapped in a JavaScript try/catch so that a page without
                // NativeAudioPlayer raises no script error.
                var script = $"try {{ NativeAudioPlayer.onLoad(); }} catch (e) {{ }}";
                webView.EvaluateJavascript(script, null);
            });
        }

        // Receives playback updates from the audio client. Either it redirects to the page that
        // belongs to the playing audio, or, when the right page is showing, it forwards the state
        // to the page's player.
        private void Audio_AudioPlaybackStateChanged(
            AudioPlayerState state,
            int trackIndex,
            long position,
            long duration,
            float playbackRate,
            string instanceCode,
            AudioPlayerMode mode)
        {
            RunOnUiThread(async () =>
            {
                // An activity in the background neither redirects nor updates its page.
                if (!IsForeground)
                {
                    // don't do anything if the activity is in the background
                    return;
                }

                if (AudioUtilities.ShouldRedirectForCurrentlyPlayingNativeAudio(state, mode, currentlyShowingPage))
                {
                    var redirect = await AudioUtilities.GetRedirectForCurrentlyPlayingNativeAudio(instanceCode, mode, SatoriReaderApplication.Current.Engine, contentManager);
                    if (redirect != null)
                    {
                        // The redirect is a normal forward navigation, so it is throttled and
                        // added to history like any other.
                        await NavigateAsync(redirect, true, false);
                    }
                }
                else if (AudioUtilities.IsCorrectPageForCurrentlyPlayingAudio(currentlyShowingPage, mode))
                {
                    // Milliseconds are converted to seconds and formatted with the invariant
                    // culture, so the decimal separator is a dot in every locale and the script
                    // stays valid; 83500 ms becomes 83.5.
                    var positionSeconds = (position / 1000.0D).ToString(CultureInfo.InvariantCulture);
                    var durationSeconds = (duration / 1000.0D).ToString(CultureInfo.InvariantCulture);
                    var playbackRateTolerated = playbackRate.ToString(CultureInfo.InvariantCulture);

                    // State and mode are passed as quoted strings from their ToString values, and
                    // the numbers are passed unquoted.
                    var scriptParameters = $"'{state}', {trackIndex}, {positionSeconds}, {durationSeconds}, {playbackRateTolerated}, '{mode}'";
                    var script = $"try {{ NativeAudioPlayer.onPlaybackStateUpdate({scriptParameters}); }} catch (e) {{ }}";

                    try
                    {
                        webView.EvaluateJavascript(script, null);
                    }
                    catch { }
                }
            });
        }

        #endregion

        #region Status

        // Handles the static StatusPosted event by posting to the UI thread, generating the
        // notification script and running it in the page; failures are only written to the
        // console.
        protected void StatusManager_StatusPosted(StatusManager.Status status)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    var script = StatusManager.GenerateWebClientNotificationScript(status);
                    webView.EvaluateJavascript(script, null);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("Could not send status to webview: " + ex.Message);
                }
            });
        }

        #endregion

        #region Web View

        // Captures the visible part of the web view into imageView. Any exception is swallowed, in
        // which case the image view keeps its previous bitmap.
        protected void SnapshotBrowser(WebView webview, ImageView imageView)
        {
            ThreadReporter.DebugBreakIfNotMainThread("SnapshotBrowser");

            try
            {
                // A bitmap cannot be created with a zero dimension, as happens before the first
                // layout.
                if (webview.Width == 0 || webview.Height == 0)
                {
                    // can't create bitmap with zero dim
                    return;
                }

                Bitmap bitmap = null;
                if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.P)
                {
                    bitmap = Android.Graphics.Bitmap.CreateBitmap(webview.Width, webview.Height, Bitmap.Config.Argb8888);
                    var canvas = new Canvas(bitmap);
                    // The canvas is shifted by the negative scroll offset, so that the region
                    // currently scrolled into view lands at the bitmap's origin.
                    canvas.Translate(-webview.ScrollX, -webview.ScrollY);
                    webview.Draw(canvas);
                }
                else
                {
                    webview.DrawingCacheEnabled = true;
                    // The drawing cache is copied before caching is turned off again.
                    bitmap = Android.Graphics.Bitmap.CreateBitmap(webview.DrawingCache);
                    webview.DrawingCacheEnabled = false;
                }
                imageView.SetImageBitmap(bitmap);
            }
            catch (Exception)
            {
            }
        }

        // Connects two sources of page events, a JavaScript interface and a web view client, to
        // the same handlers for page loads, navigation and simulated REST calls. Only the
        // JavaScript interface also handles modal dismissal and audio actions.
        protected void ConfigureWebView(WebView webview)
        {
            var jsInterface = new SatoriReaderJavaScriptInterface();
            jsInterface.OnPageLoaded = () =>
            {
                PerformPostPageLoadAnimation();
            };
            jsInterface.OnDismissModalRequested = () =>
            {
                // Closes the activity and removes its task, which is how a page dismisses a modal.
                FinishAndRemoveTask();
            };
            jsInterface.OnNavigationRequested = (string url) =>
            {
                ProcessNavigationRequest(url);
            };
            jsInterface.OnSimulatedRestCall = (string url) =>
            {
                // These callbacks use the webView field rather than the webview parameter;
                // OnCreate passes that same field in.
                ProcessSimulatedApiCall(webView, url);
            };
            jsInterface.OnAudioActionRequested = (string url) =>
            {
                ProcessAudioActionRequest(url);
            };

            var viewClient = new SatoriProtocolHandlingWebViewClient(this);

            viewClient.OnPageLoaded = () =>
            {
                PerformPostPageLoadAnimation();
            };
            viewClient.OnNavigationRequested = (string url) =>
            {
                ProcessNavigationRequest(url);
            };
            viewClient.OnSimulatedRestCall = (string url) =>
            {
                ProcessSimulatedApiCall(webView, url);
            };

            webview.SetWebViewClient(viewClient);

            // Page scripts reach the interface under the global name
            // SatoriReaderJavaScriptInterface.
            webview.AddJavascriptInterface(jsInterface, "SatoriReaderJavaScriptInterface");
            webview.Settings.JavaScriptEnabled = true;
            // Lets pages start media without a user tap.
            webview.Settings.MediaPlaybackRequiresUserGesture = false;
            webview.Settings.AllowFileAccess = true;

            // The ScrollChange event requires API 23, so on older devices scroll positions are not
            // recorded.
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.M)
            {
                webview.ScrollChange += WebView_ScrollChange;
            }

            var cookieManager = Android.Webkit.CookieManager.Instance;
            // CookieManager is process-wide, so cookies are turned off for every web view in the
            // app.
            cookieManager.SetAcceptCookie(false);
        }

        // Saves the rounded scroll offset into the current history item, where
        // PerformPostPageLoadAnimation reads it back when that page is shown again.
        private void WebView_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            if (!webViewIsNavigating)
            {
                var currentHistoryItem = navigationManager.Current;
                if (currentHistoryItem != null)
                {
                    var scrollY = Java.Lang.Math.Round((float)webView.ScrollY);
                    currentHistoryItem.MostRecentScrollY = scrollY;
                }
            }
        }

        #endregion
    }
}
