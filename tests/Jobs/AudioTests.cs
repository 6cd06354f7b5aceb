using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using Newtonsoft.Json;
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
    /// The audio jobs: an article's audio, the notification, the series playlist and the redirect to
    /// the page of the audio playing, from the page's satori://audio calls to the audio service and
    /// back to the page as NativeAudioPlayer scripts. The sample audio runs 9.5 seconds.
    /// </summary>
    [Collection("SATORI_SERVER_URL_PREFIX")]
    public class AudioTests : IAsyncLifetime
    {
        /// <summary>
        /// The ID under which the player's notification is looked up in Device.Notifications.
        /// </summary>
        static readonly int NOTIFICATION_ID = 1000;
        /// <summary>
        /// Groups in Update's order: state, track index, position, duration, rate, mode. Example:
        /// the script for onPlaybackStateUpdate('Paused', 0, 5, 9.5, 1, 'Single') becomes
        /// Update("Paused", 0, 5, 9.5, 1, "Single").
        /// </summary>
        static readonly Regex UPDATE = new Regex(@"^try \{ NativeAudioPlayer\.onPlaybackStateUpdate\('(\w+)', (\d+), ([-\d.]+), ([-\d.]+), ([\d.]+), '(\w+)'\); \} catch \(e\) \{ \}$");

        readonly StandInServerFixture server;
        SatoriReaderEngine engine;
        BrowserActivity activity;
        WebView webView;
        /// <summary>
        /// Index of the next evaluated script Next has not read yet.
        /// </summary>
        int seen;

        public AudioTests(StandInServerFixture server)
        {
            this.server = server;
        }

        public Task InitializeAsync() => Task.CompletedTask;

        /// <summary>
        /// Closes the activity and stops the audio service, as the notification's stop does.
        /// </summary>
        public Task DisposeAsync()
        {
            // Skipped when no activity was shown or the test already destroyed it; pause, stop and
            // destroy run in Android's order.
            if (this.activity != null && !this.activity.IsDestroyed)
            {
                this.activity.PerformPause();
                this.activity.PerformStop();
                this.activity.PerformDestroy();
            }
            // The delete intent is the notification swiped away, which stops the player.
            if (Device.Notifications.TryGetValue(NOTIFICATION_ID, out var notification))
            {
                notification.DeleteIntent.Send();
            }
            // Lets the main looper handle the destroy and the stop before the next test starts.
            Looper.MainLooper.WaitUntilIdle(TimeSpan.FromSeconds(10));
            return Task.CompletedTask;
        }

        #region Article

        [Fact]
        public async Task ArticleAudioIsDownloadedPlayedAndFollowsEachCommandOfThePage()
        {
            await this.StartAsync("satori://nav/article/articleInstanceCode/hibi-1-a");
            // The audio file is not on the device before prepare; prepare downloads it, as checked
            // after the first update.
            Assert.False(await this.engine.FileManager.FileExistsAsync("hibi-1-a.wav", new[] { Constants.Directories.AUDIO_DIRECTORY_NAME }));

            this.Prepare("hibi-1-a", AudioPlayerMode.Single, 0, false);
            // Matching on Duration > 0 skips updates made before the file was loaded.
            Assert.Equal(new Update("Paused", 0, 0, 9.5, 1, "Single"), this.Next(u => u.Duration > 0));
            Assert.Contains("try { NativeAudioPlayer.onLoad(); } catch (e) { }", this.webView.EvaluatedScripts);
            Assert.True(await this.engine.FileManager.FileExistsAsync("hibi-1-a.wav", new[] { Constants.Directories.AUDIO_DIRECTORY_NAME }));

            this.Audio("play");
            var first = this.Next(u => u.State == "Playing");
            // Playback advanced past 0.3 seconds and beyond the first Playing update.
            Assert.True(this.Next(u => u.Position > 0.3).Position > first.Position);
            this.Audio("pause");
            var paused = this.Next(u => u.State == "Paused");
            Assert.InRange(paused.Position, 0.3, 9);

            this.Audio("seek?position=5");
            Assert.Equal(5, this.Next(u => u.State == "Paused").Position);
            // Skips move by 5 seconds: back from 5 reaches 0, forward from 0 returns to 5.
            this.Audio("skip?direction=-1");
            Assert.Equal(0, this.Next(u => u.State == "Paused").Position);
            this.Audio("skip?direction=1");
            Assert.Equal(5, this.Next(u => u.State == "Paused").Position);

            // The rate waits for the next start; a clip plays from its start and pauses at its end.
            this.Audio("set-playback-rate?rate=1.5");
            this.Audio("play-clip?startPosition=1&endPosition=2");
            Assert.Equal(new Update("Playing", 0, 1, 9.5, 1.5, "Single"), this.Next(u => u.State == "Playing"));
            // A clip from 1 to 2 pauses between 2 and 2.3, allowing for the clock running on past
            // the end.
            Assert.InRange(this.Next(u => u.State == "Paused").Position, 2, 2.3);

            // Played from 9, the track ends and pauses at its 9.5-second duration.
            this.Audio("seek?position=9");
            this.Audio("play");
            this.Next(u => u.State == "Playing");
            Assert.Equal(new Update("Paused", 0, 9.5, 9.5, 1.5, "Single"), this.Next(u => u.State == "Paused"));

            // The notification swiped away stops the player; the page's play starts it again.
            Device.Notifications[NOTIFICATION_ID].DeleteIntent.Send();
            Looper.MainLooper.WaitUntilIdle(TimeSpan.FromSeconds(10));
            this.Audio("play");
            // After the swipe the player restarts from position 0.
            Assert.Equal(0, this.Next(u => u.State == "Playing").Position);
        }

        #endregion

        #region Notification

        [Fact]
        public async Task NotificationActionsActOnThePlayerAndItsBodyReturnsToTheArticlePlaying()
        {
            await this.StartAsync("satori://nav/article/articleInstanceCode/hibi-2-a");
            this.Prepare("hibi-2-a", AudioPlayerMode.Single, 0, true);
            this.Next(u => u.State == "Playing");
            // The middle action follows the state: Pause while playing, Play while paused.
            Assert.Equal(new[] { "Skip Back", "Pause", "Skip Forward" }, this.NotificationActions());
            Assert.Equal("公園で (At the Park)", Device.Notifications[NOTIFICATION_ID].ContentText);

            this.TapNotification("Pause");
            var paused = this.Next(u => u.State == "Paused").Position;
            Assert.Equal(new[] { "Skip Back", "Play", "Skip Forward" }, this.NotificationActions());
            this.TapNotification("Skip Forward");
            // The last argument compares to 3 decimal places; positions are already rounded to a
            // tenth by Next.
            Assert.Equal(paused + 5, this.Next(u => u.State == "Paused").Position, 3);
            this.TapNotification("Skip Back");
            Assert.Equal(paused, this.Next(u => u.State == "Paused").Position, 3);
            this.TapNotification("Play");
            this.Next(u => u.State == "Playing");

            // The app closed while the audio plays: the notification's body opens the article again.
            this.activity.PerformPause();
            this.activity.PerformStop();
            this.activity.PerformDestroy();
            // Series is added so the current page is not the article before the notification is
            // tapped.
            await NavigationManager.Main.AddAsync(PageIdentifier.Series, null);
            var started = Device.StartedActivities.Count;
            Device.Notifications[NOTIFICATION_ID].ContentIntent.Send();
            // The one activity started by the notification's body, carrying the playing article's
            // code.
            var intent = Device.StartedActivities.Skip(started).Single();
            Assert.Equal("hibi-2-a", intent.GetStringExtra(BrowserActivity.INTENT_RETURN_FROM_NOW_PLAYING_NOTIFICATION_FOR_SINGLE_ARTICLE_CODE));
            this.Show(intent);
            Assert.Equal(PageIdentifier.Article, NavigationManager.Main.Current.PageIdentifier);
            Assert.Equal("hibi-2-a", NavigationManager.Main.Current.Parameters[P.ARTICLE_INSTANCE_CODE]);
            // The first update on the new web view shows the audio kept playing while no activity
            // existed.
            Assert.Equal("Playing", this.Next(u => true).State);
        }

        #endregion

        #region Series

        [Fact]
        public async Task SeriesPlayerPlaysTheSeriesFromTheChosenEpisodeOnToTheNextAndSkipsBetweenThem()
        {
            await this.StartAsync("satori://nav/series");
            this.Tap("satori://nav/seriesaudioplayer/articleSeriesCode/hibi/initialArticleInstanceCode/hibi-2-a");
            var html = this.webView.Html;
            // The page's track list; index 1 is the chosen episode, matching presenter.init(1,
            // ...).
            var tracks = Regex.Match(html, @"var tracksObj = (\[.*\])").Groups[1].Value;
            Assert.Equal(new[] { "hibi-1-a", "hibi-2-a" }, JsonConvert.DeserializeObject<List<AudioPlayerTrack>>(tracks).Select(t => t.ArticleInstanceCode));
            Assert.Contains("presenter.init(1, automaticallyStartAudio)", html);

            // The audio service outlives the activities, and with it the rate of earlier playback.
            this.Audio("set-playback-rate?rate=1");
            // Prepared as the page would, with the same tracks, in Continuous mode from index 1,
            // playing at once.
            this.Audio("prepare?tracksJson=" + Uri.EscapeDataString(tracks) + "&mode=Continuous&trackIndex=1&startPlaybackImmediately=true");
            Assert.Equal(new Update("Playing", 1, 0, 9.5, 1, "Continuous"), this.Next(u => u.State == "Playing"));
            Assert.Equal(new[] { "Previous Episode", "Skip Back", "Pause", "Skip Forward", "Next Episode" }, this.NotificationActions());
            this.TapNotification("Previous Episode");
            // Previous Episode goes to track 0 and plays it from its start.
            Assert.Equal(new Update("Playing", 0, 0, 9.5, 1, "Continuous"), this.Next(u => u.State == "Playing" && u.Track == 0));

            // At the end of a track the next one plays.
            this.Audio("seek?position=9");
            Assert.Equal(new Update("Paused", 0, 9.5, 9.5, 1, "Continuous"), this.Next(u => u.State == "Paused"));
            Assert.Equal(new Update("Playing", 1, 0, 9.5, 1, "Continuous"), this.Next(u => u.State == "Playing"));

            // Leaving the player while it plays: the next update brings the user back to it.
            await Task.Delay(600);
            this.activity.PerformBackPressed();
            BrowserActivityTests.WaitFor(() => NavigationManager.Main.Current.PageIdentifier == PageIdentifier.Series);
            // WaitUntil instead of WaitFor, since the app is never idle while audio plays.
            this.WaitUntil(() => NavigationManager.Main.Current.PageIdentifier == PageIdentifier.SeriesAudioPlayer);
            Assert.Equal("hibi-2-a", NavigationManager.Main.Current.Parameters[P.INITIAL_ARTICLE_INSTANCE_CODE]);
        }

        #endregion

        #region Redirect

        [Fact]
        public async Task LeavingTheArticleWhileItPlaysLeadsBackToItAndUpdatesStopWhileTheAppIsPaused()
        {
            await this.StartAsync("satori://nav/series");
            this.Tap("satori://nav/article/articleInstanceCode/hibi-1-a");
            this.Prepare("hibi-1-a", AudioPlayerMode.Single, 0, true);
            this.Next(u => u.State == "Playing");

            await Task.Delay(600);
            this.activity.PerformBackPressed();
            BrowserActivityTests.WaitFor(() => NavigationManager.Main.Current.PageIdentifier == PageIdentifier.Series);
            this.WaitUntil(() => NavigationManager.Main.Current.PageIdentifier == PageIdentifier.Article);
            Assert.Equal("hibi-1-a", NavigationManager.Main.Current.Parameters[P.ARTICLE_INSTANCE_CODE]);
            // The redirect put the article back on top of Series.
            Assert.Equal(PageIdentifier.Series, NavigationManager.Main.Previous.PageIdentifier);

            this.activity.PerformPause();
            var scripts = this.webView.EvaluatedScripts.Count;
            Thread.Sleep(300);
            // No scripts reach the page during 300 ms while the activity is paused; resuming
            // brings updates again.
            Assert.Equal(scripts, this.webView.EvaluatedScripts.Count);
            this.activity.PerformResume();
            this.WaitUntil(() => this.webView.EvaluatedScripts.Count > scripts);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// A record, so Assert.Equal compares whole updates field by field.
        /// </summary>
        record Update(string State, int Track, double Position, double Duration, double Rate, string Mode);

        /// <summary>
        /// A user signed up and synced (no downloads), and BrowserActivity started on the page.
        /// </summary>
        async Task StartAsync(string pageUrl)
        {
            // "None" is the download setting given for the synced user; the other tuple items are
            // not needed.
            var (application, _, _) = await new CatalogueTests(this.server).StartSyncedUserAsync("None");
            application.Engine.SyncManager.BackgroundSyncEnabled = false;
            this.engine = application.Engine;
            this.Show(new Intent(Application.Context, typeof(BrowserActivity)).PutExtra(BrowserActivity.INTENT_SATORI_PROTOCOL_URL, pageUrl));
        }

        void Show(Intent intent)
        {
            this.activity = (BrowserActivity)Activity.Launch(intent);
            this.webView = this.activity.FindViewById<WebView>(Resource.Id.web_view);
            // A new web view's scripts start from index 0.
            this.seen = 0;
            BrowserActivityTests.WaitFor(() => this.webView.Html != null);
        }

        /// <summary>A link of the page tapped, a person's while after the last navigation.</summary>
        void Tap(string url)
        {
            Thread.Sleep(600);
            // Kept so the wait ends once the page has changed.
            var html = this.webView.Html;
            this.webView.TapLink(url);
            BrowserActivityTests.WaitFor(() => this.webView.Html != html);
        }

        /// <summary>The page script's prepare call with one article's track, as the Article page makes it.</summary>
        void Prepare(string instanceCode, AudioPlayerMode mode, int trackIndex, bool play)
        {
            var tracks = JsonConvert.SerializeObject(new[] { new AudioPlayerTrack { Type = AudioPlayerTrackType.ArticleInstanceAudio, ArticleInstanceCode = instanceCode } });
            // Interpolation writes the mode as its enum name and the flag as True or False.
            this.Audio($"prepare?tracksJson={Uri.EscapeDataString(tracks)}&mode={mode}&trackIndex={trackIndex}&startPlaybackImmediately={play}");
        }

        void Audio(string command)
        {
            this.webView.CallJavascriptInterface("SatoriReaderJavaScriptInterface", "HandleSatoriProtocolCall", "satori://audio/" + command);
        }

        void TapNotification(string action)
        {
            Device.Notifications[NOTIFICATION_ID].Actions.Single(a => a.Title == action).ActionIntent.Send();
        }

        string[] NotificationActions()
        {
            return Device.Notifications[NOTIFICATION_ID].Actions.Select(a => a.Title).ToArray();
        }

        /// <summary>
        /// The first playback state update the page gets after those already looked at that matches
        /// (positions to a tenth of a second: the clock runs on while the update is made).
        /// </summary>
        Update Next(Func<Update, bool> match)
        {
            Update found = null;
            this.WaitUntil(() =>
            {
                var scripts = this.webView.EvaluatedScripts;
                // Reads on from seen and stops at the first match; skipped scripts stay consumed.
                // Example: scripts onLoad, Paused, Playing with a Playing match leaves seen at 3.
                for (; this.seen < scripts.Count && found == null; this.seen++)
                {
                    var groups = UPDATE.Match(scripts[this.seen]).Groups;
                    // Only the position is rounded to a tenth; duration and rate are kept as
                    // parsed.
                    var update = groups[0].Success ? new Update(groups[1].Value, int.Parse(groups[2].Value), Math.Round(Number(groups[3].Value), 1), Number(groups[4].Value), Number(groups[5].Value), groups[6].Value) : null;
                    found = update != null && match(update) ? update : null;
                }
                return found != null;
            });
            return found;
        }

        static double Number(string text)
        {
            // Invariant culture, so "9.5" parses the same on any machine.
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Waits for the condition while the audio plays (the app is never idle then).</summary>
        void WaitUntil(Func<bool> condition)
        {
            // SpinUntil polls for up to 20 seconds and returns false on timeout, which fails the
            // test.
            Assert.True(SpinWait.SpinUntil(condition, TimeSpan.FromSeconds(20)));
        }

        #endregion
    }
}
