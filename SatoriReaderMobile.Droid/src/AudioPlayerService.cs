/*
 * Plays a list of audio tracks as an Android media browser service, driving one MediaPlayer and
 * publishing its state through a MediaSessionCompat and a media-style notification. Session
 * callbacks route into Prepare, Load, Play, Pause, Stop, Seek and SetSpeed. Load turns a track
 * index into an item through the engine, downloads its audio when needed, then resets the player
 * and prepares it asynchronously; OnPrepared marks it ready and starts playback if asked. Until
 * then, IsReadyToPlay makes playback commands do nothing. While playing, a 50 ms timer republishes
 * the position and enforces a clip end, and Play and Stop enter and leave the foreground.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Media.Browse;
using Android.OS;
using Android.Support.V4.Media;
using Android.Support.V4.Media.Session;
using Android.Views;
using Android.Webkit;
using QuaviLio.Meltetec.Common;
using Java.Lang;
using Newtonsoft.Json;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using AndroidX.Core.App;
using System.Timers;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.SatoriReader.Mobile.Engine;
using ServiceCompat = AndroidX.Media.MediaBrowserServiceCompat;

namespace SatoriReaderMobile.Droid
{
    /// <summary>
    /// The listener interfaces are registered on the player in OnCreate, so MediaPlayer events come
    /// back to this instance. The intent filter lets media browser clients bind to the service.
    /// </summary>
    [Service(Name = "com.quavilio.satorireader.MediaPlayerService", Label = "Satori Reader Media Player Service", Exported = false)]
    [IntentFilter(new[] { "android.media.browse.MediaBrowserService" })]
    public class AudioPlayerService : ServiceCompat, MediaPlayer.IOnPreparedListener, MediaPlayer.IOnErrorListener, MediaPlayer.IOnSeekCompleteListener, MediaPlayer.IOnCompletionListener
    {
        #region Constant Fields

        public const string COMMAND_PREPARE = "PREPARE";
        public const string COMMAND_PLAY = "PLAY";
        public const string COMMAND_PLAY_CLIP = "PLAY_CLIP";
        public const string COMMAND_SEEK = "SEEK";
        public const string COMMAND_SKIP_BACK = "SKIP_BACK";
        public const string COMMAND_SKIP_FORWARD = "SKIP_FORWARD";
        public const string COMMAND_SET_PLAYBACK_RATE = "SET_PLAYBACK_RATE";

        public const string PARAMETER_TRACKS_JSON = "TRACKS_JSON";
        public const string PARAMETER_PLAYBACK_MODE = "PLAYBACK_MODE";
        public const string PARAMETER_INITIAL_TRACK_INDEX = "INITIAL_TRACK_INDEX";
        public const string PARAMETER_TRACK_INDEX = "TRACK_INDEX";
        public const string PARAMETER_START_PLAYBACK_IMMEDIATELY = "START_PLAYBACK_IMMEDIATELY";
        public const string PARAMETER_PLAYBACK_RATE = "RATE";
        public const string PARAMETER_PLAYBACK_START_POSITION = "START_POSITION";
        public const string PARAMETER_PLAYBACK_END_POSITION = "END_POSITION";

        // Custom metadata keys that GetMetadata adds to the session metadata next to the standard
        // ones, carrying the instance code and the mode name.
        public const string METADATA_KEY_INSTANCE_CODE = "INSTANCE_CODE";
        public const string METADATA_KEY_PLAYBACK_MODE = "PLAYBACK_MODE";

        #endregion

        #region Private Fields

        // True from OnPrepared until the next Load or Stop clears it. IsReadyToPlay checks it, so
        // commands sent while the player is preparing are ignored.
        private bool isPrepared;
        // Set by Load from its shouldPlayImmediately argument. OnPrepared reads it once and then
        // clears it.
        private bool shouldPlayOnPrepared;
        // Clip end in milliseconds. The playback timer pauses once the position reaches it. Load
        // clears it, and Play clears it unless it gets a valid start and end pair.
        private int? pausePlaybackAtPosition;

        // The track list being played. Prepare replaces it only with a non-null list that differs
        // from the current one, so a null argument keeps the previous list.
        private List<AudioPlayerTrack> tracks;
        // The item Load last resolved. It is assigned before the audio download, so it already
        // points at the new track while the download is still running.
        private AudioPlayerServiceItem currentItem;
        // Chooses which notification buttons and session actions are offered. Continuous mode adds
        // previous and next track.
        private AudioPlayerMode mode;
        private MediaPlayer mediaPlayer;
        private MediaSessionCompat mediaSession;
        private PlaybackStateCompat.Builder playbackStateBuilder;
        // Created in OnCreate with a 50 ms interval. Play starts it, and it stops itself once the
        // player is no longer playing.
        private System.Timers.Timer playbackTimer;
        // Set by SetUpForegroundPlayback after it calls StartService, and cleared by
        // TearDownForegroundPlayback after StopSelf.
        private bool selfClientActive;
        private Android.Net.Wifi.WifiManager.WifiLock wifiLock;
        private string logLevel;
        // The chosen rate, kept across track loads. Play applies it to each newly started track,
        // and GetPlaybackState reports it as the session's playback speed.
        private float playbackSpeed = 1f;

        // Media button pending intents built in OnCreate. The notification actions and the delete
        // intent send these playback actions to the media session.
        private PendingIntent playIntent;
        private PendingIntent pauseIntent;
        private PendingIntent skipBackIntent;
        private PendingIntent skipForwardIntent;
        private PendingIntent stopIntent;
        private PendingIntent previousTrackIntent;
        private PendingIntent nextTrackIntent;

        private NotificationCompat.Action playAction;
        private NotificationCompat.Action pauseAction;
        private NotificationCompat.Action skipBackAction;
        private NotificationCompat.Action skipForwardAction;
        private NotificationCompat.Action previousTrackAction;
        private NotificationCompat.Action nextTrackAction;

        // Every Notify, StartForeground and Cancel call uses the same notification id, so each new
        // notification replaces the previous one.
        private readonly string CHANNEL_ID = "com.quavilio.satorireader";
        private readonly int NOTIFICATION_ID = 1000;
        private const string COMPONENT_NAME = nameof(AudioPlayerService);

        #endregion

        #region Public Methods

        // Builds the player, session, pending intents, timer and notification channel, creating
        // each one only if it is still null. Exceptions are logged instead of thrown, which can
        // leave some of these fields null.
        public override void OnCreate()
        {
            try
            {
                base.OnCreate();

                // The lock keeps Wi-Fi up during playback. It is acquired in Play and released in
                // Pause, Stop and at the end of the last track.
                wifiLock = ((Android.Net.Wifi.WifiManager)GetSystemService(Context.WifiService)).CreateWifiLock(Android.Net.WifiMode.Full, "com.quavilio.satorireader");
                // The listeners are set to this instance, so OnPrepared, OnSeekComplete,
                // OnCompletion and OnError all run here.
                if (this.mediaPlayer == null)
                {
                    this.mediaPlayer = new MediaPlayer();
                    // A partial wake lock keeps the CPU running during playback while the screen
                    // is off.
                    this.mediaPlayer.SetWakeMode(ApplicationContext, WakeLockFlags.Partial);
                    this.mediaPlayer.SetOnPreparedListener(this);
                    this.mediaPlayer.SetOnSeekCompleteListener(this);
                    this.mediaPlayer.SetOnCompletionListener(this);
                    this.mediaPlayer.SetOnErrorListener(this);
                }

                if (this.mediaSession == null)
                {
                    this.playbackStateBuilder = new PlaybackStateCompat.Builder();

                    // Each session callback hands off to one private command method. Previous and
                    // next track go through Load, which ignores an index outside the list. For
                    // example, next on the last track does nothing.
                    var mediaSessionCallback = new MediaSessionCallback() 
                    {
                        PrepareRequested = (tracks, mode, trackIndex, startPlaybackImmediately) => { Prepare(tracks, mode, trackIndex, startPlaybackImmediately); },
                        PlayRequested = () => { Play(); },
                        PauseRequested = () => { Pause(); },
                        StopRequested = () => { Stop(); },
                        PlayClipRequested = (start, end) => { Play(start, end); },
                        SeekRequested = (position) => { Seek(position); },
                        SetSpeedRequested = (speed) => { SetSpeed(speed); },
                        SkipBackRequested = () => { SkipBack(); },
                        SkipForwardRequested = () => { SkipForward(); },
                        PreviousTrackRequested = () => { Load(currentItem.TrackIndex - 1, true); },
                        NextTrackRequested = () => { Load(currentItem.TrackIndex + 1, true); }
                    };

                    this.mediaSession = new MediaSessionCompat(this, "com.quavilio.satorireader");
                    this.mediaSession.SetCallback(mediaSessionCallback);
                    // Publishing the session token is what lets browser clients connect to this
                    // session.
                    this.SessionToken = this.mediaSession.SessionToken;

                    this.pauseIntent = AndroidX.Media.Session.MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionPause);
                    this.playIntent = AndroidX.Media.Session.MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionPlay);
                    this.stopIntent = AndroidX.Media.Session.MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionStop);
                    this.skipBackIntent = AndroidX.Media.Session.MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionRewind);
                    this.skipForwardIntent = AndroidX.Media.Session.MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionFastForward);
                    this.previousTrackIntent = AndroidX.Media.Session.MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionSkipToPrevious);
                    this.nextTrackIntent = AndroidX.Media.Session.MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionSkipToNext);

                    this.playAction = new NotificationCompat.Action(Resource.Drawable.ic_play, "Play", this.playIntent);
                    this.pauseAction = new NotificationCompat.Action(Resource.Drawable.ic_pause, "Pause", this.pauseIntent);
                    this.skipBackAction = new NotificationCompat.Action(Resource.Drawable.ic_rewind, "Skip Back", this.skipBackIntent);
                    this.skipForwardAction = new NotificationCompat.Action(Resource.Drawable.ic_fastforward, "Skip Forward", this.skipForwardIntent);
                    this.previousTrackAction = new NotificationCompat.Action(Resource.Drawable.ic_skipprevious, "Previous Episode", this.previousTrackIntent);
                    this.nextTrackAction = new NotificationCompat.Action(Resource.Drawable.ic_skipnext, "Next Episode", this.nextTrackIntent);
                }

                if (this.playbackTimer == null)
                {
                    this.playbackTimer = new System.Timers.Timer();
                    // The timer's Elapsed handler runs on a thread-pool thread every 50 ms while
                    // the timer is started.
                    this.playbackTimer.Interval = 50;
                    this.playbackTimer.Elapsed += PlaybackTimer_Elapsed;
                }

                CreateNotificationChannel();
            }
            catch (System.Exception e)
            {
                LogError(e, "Error setting up AudioPlayerService.");
            }
        }

        // Stops the timer once playback has stopped, so Play must start it again. Otherwise it
        // either pauses at the clip end or republishes the current position. For example, with an
        // end of 8000 a tick at 8030 calls Pause, so a clip can run up to about one interval past
        // its end.
        private void PlaybackTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (this.mediaPlayer.IsPlaying == false)
                {
                    this.playbackTimer.Stop();
                }
                else
                {
                    if (this.pausePlaybackAtPosition != null && this.mediaPlayer.CurrentPosition >= this.pausePlaybackAtPosition.Value)
                    {
                        this.Pause();
                    }
                    else
                    {
                        ReportPlaybackState(PlaybackStateCompat.StatePlaying);
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogError(ex, "Error while processing playback timer event.");
            }
        }

        // The player has reached the prepared state. It is reported as paused with its real
        // position, and the metadata is republished with the actual duration in place of the
        // loading placeholder. Playback then starts only if Load asked for it.
        public void OnPrepared(MediaPlayer mp)
        {
            try
            {
                this.isPrepared = true;

                this.ReportPlaybackState(PlaybackStateCompat.StatePaused);
                this.ReportMetadata();

                if (this.shouldPlayOnPrepared == true)
                {
                    this.Play();
                    this.shouldPlayOnPrepared = false;
                }
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while processing OnPrepared event.");
            }
        }

        // The position is republished only while paused, because while playing the timer already
        // reports it every 50 ms. The computed state is therefore always StatePaused when it is
        // reported.
        public void OnSeekComplete(MediaPlayer mp)
        {
            try
            {
                int state = this.mediaPlayer.IsPlaying ? PlaybackStateCompat.StatePlaying : PlaybackStateCompat.StatePaused;
                if (this.mediaPlayer.IsPlaying == false)
                {
                    ReportPlaybackState(state);
                }
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while processing OnSeekComplete event.");
            }
        }

        // Moves on to the next track and starts it when one follows. For example, with 3 tracks,
        // index 1 loads index 2, while index 2 takes the else branch. After the last track, the
        // Wi-Fi lock is released and the paused state and notification are refreshed so the button
        // shows Play again.
        public void OnCompletion(MediaPlayer mp)
        {
            try
            {
                if (this.currentItem != null && this.tracks != null && this.currentItem.TrackIndex < this.tracks.Count - 1)
                {
                    this.Load(this.currentItem.TrackIndex + 1, true);
                }
                else
                {
                    if (wifiLock.IsHeld)
                    {
                        wifiLock.Release();
                    }

                    ReportPlaybackState(PlaybackStateCompat.StatePaused);
                    PostNotification();
                }
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while processing OnCompletion event.");
            }
        }

        // Returning true tells MediaPlayer that the error is handled, so OnCompletion is not
        // called for it. The recovery runs on a background task. It forces a fresh download of the
        // current item's audio and, if that succeeds, reloads the same track without starting
        // playback.
        public bool OnError(MediaPlayer mp, MediaError what, int extra)
        {
            Task.Factory.StartNew(async () =>
            {
                try
                {
                    if (this.currentItem != null)
                    {
                        var itemUpdated = await this.RedownloadPlaybackItemAudioAsync(this.currentItem);
                        if (itemUpdated == true)
                        {
                            await this.Load(this.currentItem.TrackIndex, false);
                        }
                    }
                }
                catch (System.Exception e)
                {
                    LogError(e, "Error while processing OnError event.");
                }
            });

            return true;
        }

        // Releases the native player. base.OnDestroy runs even when the release throws.
        public override void OnDestroy()
        {
            try
            {
                if (this.mediaPlayer != null)
                {
                    this.mediaPlayer.Release();
                    this.mediaPlayer = null;
                }
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while destroying AudioPlayerService.");
            }

            base.OnDestroy();
        }

        // Playback stops and the foreground state is removed when the app's task is removed.
        public override void OnTaskRemoved(Intent rootIntent)
        {
            this.Stop();

            base.OnTaskRemoved(rootIntent);
        }

        // Returns a root for every caller, so any client can connect. The root id is fixed and no
        // extras are passed.
        public override ServiceCompat.BrowserRoot OnGetRoot(string clientPackageName, int clientUid, Bundle rootHints)
        {
            ServiceCompat.BrowserRoot root = new ServiceCompat.BrowserRoot("Satori Reader", null);
            return root;
        }

        // Always returns an empty list, so the browser exposes no browsable items; playback is
        // driven only through the session.
        public override void OnLoadChildren(string parentId, ServiceCompat.Result result)
        {
            var items = new Android.Runtime.JavaList<MediaBrowserCompat.MediaItem>();
            result.SendResult(items);
        }

        #endregion

        #region Command Processing

        // Returns early when the same list, mode and index are already playing, so a repeated
        // request does not restart the track. In every other case it loads the track, even one
        // that is currently paused.
        private async Task Prepare(List<AudioPlayerTrack> tracks, AudioPlayerMode mode, int trackIndex, bool startPlaybackImmediately)
        {
            if (this.mediaPlayer.IsPlaying == true 
                && AudioUtilities.TrackListsAreIdentical(this.tracks, tracks) == true 
                && this.mode == mode
                && this.currentItem.TrackIndex == trackIndex)
            {
                return;
            }

            if (tracks != null && AudioUtilities.TrackListsAreIdentical(this.tracks, tracks) == false)
            {
                this.tracks = tracks;
            }
            this.mode = mode;

            await this.Load(trackIndex, startPlaybackImmediately);
        }

        // Steps, in order: validate the index, pause what is playing, resolve the item, publish
        // loading metadata, ensure the audio file exists, and only then reset and prepare the
        // player. Any early return leaves the player on its previous source.
        private async Task Load(int trackIndex, bool shouldPlayImmediately)
        {
            try
            {
                if (TrackIndexIsValid(trackIndex) == false)
                {
                    return;
                }

                this.Pause();

                AudioPlayerServiceItem item = await this.GetPlaybackItemAsync(trackIndex);
                if (item == null)
                {
                    return;
                }

                this.currentItem = item;

                this.ReportLoadingMetadata(item);

                bool playbackItemWasDownloaded = await DownloadPlaybackItemAudioIfNotExistsAsync(item);
                if (playbackItemWasDownloaded == false)
                {
                    return;
                }

                // These flags are reset before Reset, so that until OnPrepared fires IsReadyToPlay
                // is false and no old clip end carries over.
                this.isPrepared = false;
                this.shouldPlayOnPrepared = shouldPlayImmediately;
                this.pausePlaybackAtPosition = null;

                // Reset returns the player to its idle state, which SetDataSource requires when a
                // source was already set.
                this.mediaPlayer.Reset();

                this.ReportPlaybackState(PlaybackStateCompat.StateConnecting);

                this.mediaPlayer.SetDataSource(item.AudioUri);
                // Preparation completes asynchronously in OnPrepared.
                this.mediaPlayer.PrepareAsync();

                // Tapping the notification or session opens BrowserActivity. An extra holds the
                // instance code, and which extra key is used depends on the mode.
                Intent activityIntent = new Intent(this.ApplicationContext, typeof(BrowserActivity));
                activityIntent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                if (mode == AudioPlayerMode.Single)
                {
                    activityIntent.PutExtra(BrowserActivity.INTENT_RETURN_FROM_NOW_PLAYING_NOTIFICATION_FOR_SINGLE_ARTICLE_CODE, item.InstanceCode);
                }
                else if (mode == AudioPlayerMode.Continuous)
                {
                    activityIntent.PutExtra(BrowserActivity.INTENT_RETURN_FROM_NOW_PLAYING_NOTIFICATION_FOR_CONTINUOUS_ARTICLE_CODE, item.InstanceCode);
                }

                // With request code 0 and UpdateCurrent, the same PendingIntent is reused and its
                // extras are replaced on every load.
                PendingIntent pendingIntent = PendingIntent.GetActivity(this.ApplicationContext, 0, activityIntent, PendingIntentFlags.UpdateCurrent);

                this.mediaSession.SetSessionActivity(pendingIntent);
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while loading audio.");
            }
        }

        private void Play()
        {
            Play(null, null);
        }

        // Seeks first when a start is given. The end is kept only when both values are present and
        // end >= start. For example, start 3000 with end 8000 plays up to 8000, while start 3000
        // with end 2000 plays to the end of the track.
        private void Play(int? start, int? end)
        {
            try
            {
                if (this.IsReadyToPlay() == false)
                {
                    return;
                }

                if (start != null)
                {
                    Seek(start.Value);
                }

                if (end != null && start != null && end.Value >= start.Value)
                {
                    this.pausePlaybackAtPosition = end;
                }
                else
                {
                    this.pausePlaybackAtPosition = null;
                }

                if (!this.wifiLock.IsHeld)
                {
                    this.wifiLock.Acquire();
                }
                // The speed is applied after Start because SetSpeed only changes PlaybackParams
                // while the player is playing.
                this.mediaPlayer.Start();
                this.mediaSession.Active = true;
                this.SetSpeed(this.playbackSpeed);
                this.ReportPlaybackState(PlaybackStateCompat.StatePlaying);
                this.playbackTimer.Start();
                this.SetUpForegroundPlayback();
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while playing audio.");
            }
        }

        // The player is paused only if it is playing. The lock, state and notification are still
        // updated when it is already paused. The service stays in the foreground; only Stop tears
        // that down.
        private void Pause()
        {
            try
            {
                if (this.IsReadyToPlay() == false)
                {
                    return;
                }

                if (this.mediaPlayer.IsPlaying)
                {
                    this.mediaPlayer.Pause();
                }

                if (wifiLock.IsHeld)
                {
                    wifiLock.Release();
                }

                this.ReportPlaybackState(PlaybackStateCompat.StatePaused);

                this.PostNotification();
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while pausing audio.");
            }
        }

        // Unlike the other commands, this one does not check IsReadyToPlay. After the foreground
        // is torn down, PrepareAsync is called so the player is ready again; MediaPlayer needs a
        // prepare after stop before it can start. OnPrepared then sets isPrepared back to true.
        private void Stop()
        {
            try
            {
                this.mediaPlayer.Stop();
                this.isPrepared = false;

                if (wifiLock.IsHeld)
                {
                    wifiLock.Release();
                }

                this.ReportPlaybackState(PlaybackStateCompat.StateStopped);

                this.TearDownForegroundPlayback();

                this.mediaPlayer.PrepareAsync();
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while stopping audio.");
            }
        }

        // Jumps back 5 seconds. Seek clamps the result, so from position 3000 the target of -2000
        // becomes 0.
        private void SkipBack()
        {
            this.Seek(this.mediaPlayer.CurrentPosition - 5000);
        }

        private void SkipForward()
        {
            this.Seek(this.mediaPlayer.CurrentPosition + 5000);
        }

        // Clamps the target to the range 0 to Duration - 100. For example, with a duration of
        // 60000 a target of 61000 becomes 59900, which keeps the seek just short of the end.
        // Completion arrives in OnSeekComplete.
        private void Seek(int position)
        {
            try
            {
                if (this.IsReadyToPlay() == false)
                {
                    return;
                }

                int buffer = 100;
                position = position < 0 ? 0 : position;
                position = position >= this.mediaPlayer.Duration - buffer ? this.mediaPlayer.Duration - buffer : position;
                if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
                {
                    // On API 26 and later, the seek goes to the sync frame closest to the target.
                    this.mediaPlayer.SeekTo(position, MediaPlayerSeekMode.ClosestSync);
                }
                else
                {
                    this.mediaPlayer.SeekTo(position);
                }
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while seeking.");
            }
        }

        // Speed changes are stored only on API 23 and later and only when the player is ready;
        // otherwise the request is dropped. While paused, the value is just stored and Play
        // applies it later.
        private void SetSpeed(float speed)
        {
            try
            {
                if (this.IsReadyToPlay() == false)
                {
                    return;
                }

                if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
                {
                    this.playbackSpeed = speed;
                    if (this.mediaPlayer.IsPlaying)
                    {
                        this.mediaPlayer.PlaybackParams = this.mediaPlayer.PlaybackParams.SetSpeed(this.playbackSpeed);
                    }
                }
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while setting speed.");
            }
        }

        // Ready means prepared, with a player and a current item. Most commands return early
        // without this.
        private bool IsReadyToPlay()
        {
            return this.isPrepared == true && this.mediaPlayer != null && this.currentItem != null;
        }

        #endregion

        #region Notification

        // The notification is posted and then used for StartForeground under the same id.
        private void SetUpForegroundPlayback()
        {
            try
            {
                // An explicit start keeps the service alive after bound clients disconnect. The
                // flag ensures StartService is called at most once until the service stops itself.
                if (!selfClientActive)
                {
                    this.StartService(new Intent(this, typeof(AudioPlayerService)));
                    selfClientActive = true;
                }

                Notification notification = this.PostNotification();

                this.StartForeground(NOTIFICATION_ID, notification);
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while setting up foreground playback.");
            }
        }

        // StopSelf ends the started state that SetUpForegroundPlayback began. StopForeground
        // removes the notification, using the boolean overload below API 24, and it is also
        // cancelled explicitly.
        private void TearDownForegroundPlayback()
        {
            try
            { 
                this.StopSelf();
                selfClientActive = false;

                if ((int)Android.OS.Build.VERSION.SdkInt >= 24)
                {
                    this.StopForeground(StopForegroundFlags.Remove);
                }
                else
                {
                    this.StopForeground(true);
                }

                NotificationManagerCompat notificationManager = NotificationManagerCompat.From(this);
                notificationManager.Cancel(NOTIFICATION_ID);
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while tearing down foreground playback.");
            }
        }

        // Builds a fresh notification each time. The middle button shows Pause or Play depending
        // on whether the player is playing. Swiping the notification away sends Stop. If the mode
        // is neither Single nor Continuous, no actions or media style are added. Returns null if
        // anything throws.
        private Notification PostNotification()
        {
            try
            {
                NotificationCompat.Action playPauseAction = mediaPlayer.IsPlaying ? pauseAction : this.playAction;

                NotificationCompat.Builder builder = new NotificationCompat.Builder(this.ApplicationContext, CHANNEL_ID)
                    .SetVisibility((int)NotificationVisibility.Public)
                    .SetSmallIcon(Resource.Drawable.ic_play)
                    .SetContentTitle(this.currentItem?.SeriesTitle)
                    .SetContentText(this.currentItem?.EpisodeTitle)
                    .SetLargeIcon(this.currentItem?.ArtworkImage)
                    .SetColor((int)Android.Graphics.Color.LightGray)
                    .SetContentIntent(this.mediaSession.Controller.SessionActivity)
                    .SetDeleteIntent(this.stopIntent)
                    .SetOnlyAlertOnce(true);

                // In Single mode the actions are skip back, play/pause and skip forward, and the
                // compact view shows indices 0 and 1: skip back and play/pause.
                if (this.mode == AudioPlayerMode.Single)
                {
                    builder = builder.AddAction(skipBackAction)
                    .AddAction(playPauseAction)
                    .AddAction(skipForwardAction)
                    .SetStyle(new AndroidX.Media.App.NotificationCompat.MediaStyle()
                        .SetShowActionsInCompactView(new int[] { 0, 1 })
                        .SetMediaSession(mediaSession.SessionToken)
                        .SetShowCancelButton(true)
                        .SetCancelButtonIntent(AndroidX.Media.Session.MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionStop))
                    );
                }
                else if (this.mode == AudioPlayerMode.Continuous)
                {
                    // In Continuous mode, previous and next track surround the three controls.
                    // Indices 1 and 2 still point at skip back and play/pause.
                    builder = builder.AddAction(previousTrackAction)
                    .AddAction(skipBackAction)
                    .AddAction(playPauseAction)
                    .AddAction(skipForwardAction)
                    .AddAction(nextTrackAction)
                    .SetStyle(new AndroidX.Media.App.NotificationCompat.MediaStyle()
                        .SetShowActionsInCompactView(new int[] { 1, 2 })
                        .SetMediaSession(mediaSession.SessionToken)
                        .SetShowCancelButton(true)
                        .SetCancelButtonIntent(AndroidX.Media.Session.MediaButtonReceiver.BuildMediaButtonPendingIntent(this, PlaybackStateCompat.ActionStop))
                    );
                }

                Notification notification = builder.Build();
                NotificationManagerCompat notificationManager = NotificationManagerCompat.From(this.ApplicationContext);
                notificationManager.Notify(NOTIFICATION_ID, notification);

                return notification;
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while posting audio notification.");
                return null;
            }
        }

        private void CreateNotificationChannel()
        {
            try
            {
                if ((int)Android.OS.Build.VERSION.SdkInt < 26)
                {
                    // Notification channels are only required/available on Android versions >= "Oreo" (26)
                    return;
                }

                NotificationManager notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
                NotificationChannel channel = notificationManager.GetNotificationChannel(this.CHANNEL_ID);
                // The channel is created only if it does not exist yet. Low importance with
                // vibration off keeps playback updates silent.
                if (channel == null)
                {
                    string name = "Satori Reader Audio";
                    string description = "Satori Reader Audio Notification Channel. Enables playback control while the app is not in the foreground.";
                    channel = new NotificationChannel(this.CHANNEL_ID, name, NotificationImportance.Low)
                    {
                        Description = description
                    };
                    channel.EnableVibration(false);
                    notificationManager.CreateNotificationChannel(channel);
                }
            }
            catch (System.Exception e)
            {
                LogError(e, "Error while creating notification channel.");
            }
        }

        #endregion

        #region Metadata

        private void ReportPlaybackState(int playbackState)
        {
            try
            {
                PlaybackStateCompat state = GetPlaybackState(playbackState);
                this.mediaSession.SetPlaybackState(state);
            }
            catch (System.Exception e)
            {
                LogError(e, "Exception while reporting playback state.");
            }
        }

        // Reports a position only for the playing and paused states; connecting and stopped report
        // 0. Stop, rewind and fast forward are always allowed. For example, Continuous mode while
        // playing yields Stop, Rewind, FastForward, SkipToNext, SkipToPrevious and Pause. The
        // builder is shared, and each call overwrites its state and actions.
        private PlaybackStateCompat GetPlaybackState(int playbackState)
        {
            int currentPosition = 0;

            if (playbackState == PlaybackStateCompat.StatePlaying || playbackState == PlaybackStateCompat.StatePaused)
            {
                currentPosition = this.mediaPlayer.CurrentPosition;
            }

            long actions = 
                PlaybackStateCompat.ActionStop |
                PlaybackStateCompat.ActionRewind |
                PlaybackStateCompat.ActionFastForward;

            if (this.mode == AudioPlayerMode.Continuous)
            {
                actions = actions
                    | PlaybackStateCompat.ActionSkipToNext
                    | PlaybackStateCompat.ActionSkipToPrevious;
            }

            if (playbackState == PlaybackStateCompat.StatePlaying)
            {
                actions = actions | PlaybackStateCompat.ActionPause;
            }
            else if (playbackState == PlaybackStateCompat.StatePaused || playbackState == PlaybackStateCompat.StateStopped)
            {
                actions = actions | PlaybackStateCompat.ActionPlay;
            }

            PlaybackStateCompat newState = this.playbackStateBuilder
                .SetState(playbackState, currentPosition, this.playbackSpeed)
                .SetActions(actions)
                .Build();
            return newState;
        }

        // Called after preparation, so the duration comes from the loaded media.
        private void ReportMetadata()
        {
            try
            {
                MediaMetadataCompat metadata = GetMetadata(this.currentItem, this.mediaPlayer.Duration, false);
                this.mediaSession.SetMetadata(metadata);
            }
            catch (System.Exception e)
            {
                LogError(e, "Exception while reporting metadata.");
            }
        }

        // Shown while the track downloads and prepares: a duration of -1 and a title suffix.
        // ReportMetadata in OnPrepared replaces it.
        private void ReportLoadingMetadata(AudioPlayerServiceItem item)
        {
            try
            {
                MediaMetadataCompat metadata = GetMetadata(item, -1, true);
                this.mediaSession.SetMetadata(metadata);
            }
            catch (System.Exception e)
            {
                LogError(e, "Exception while reporting loading metadata.");
            }
        }

        // The track number is the zero-based index into the list, so the first track reports 0.
        // The custom keys carry the instance code and the mode name.
        private MediaMetadataCompat GetMetadata(AudioPlayerServiceItem item, int duration, bool isLoading)
        {
            MediaMetadataCompat.Builder metadataBuilder = new MediaMetadataCompat.Builder();
            metadataBuilder.PutString(MediaMetadataCompat.MetadataKeyTitle, item.EpisodeTitle + (isLoading ? " [Loading...]" : ""));
            metadataBuilder.PutString(MediaMetadataCompat.MetadataKeyArtist, "Satori Reader | " + item.SeriesTitle);
            metadataBuilder.PutLong(MediaMetadataCompat.MetadataKeyDuration, duration);
            metadataBuilder.PutLong(MediaMetadataCompat.MetadataKeyTrackNumber, item.TrackIndex);

            metadataBuilder.PutString(METADATA_KEY_INSTANCE_CODE, item.InstanceCode);
            metadataBuilder.PutString(METADATA_KEY_PLAYBACK_MODE, mode.ToString());

            return metadataBuilder.Build();
        }

        #endregion

        #region Metadata Access

        // An index is valid only inside a non-null list. For example, with 3 tracks only indices 0
        // to 2 pass.
        private bool TrackIndexIsValid(int trackIndex)
        {
            return this.tracks != null && trackIndex >= 0 && trackIndex < this.tracks.Count;
        }

        // Returns null for an invalid index or an unknown article instance. The audio and artwork
        // paths are resolved through the engine's file manager, the artwork is decoded from that
        // file, and the titles have their formatting markup stripped.
        private async Task<AudioPlayerServiceItem> GetPlaybackItemAsync(int trackIndex)
        {
            if (TrackIndexIsValid(trackIndex) == false)
            {
                return null;
            }

            SatoriReaderEngine engine = await this.GetSatoriReaderEngineAsync();
            var track = this.tracks[trackIndex];
            ArticleInstance instance = await engine.ArticleHierarchy.GetArticleInstanceAsync(track.ArticleInstanceCode, false);
            if (instance == null)
            {
                return null;
            }

            string audioUri = await engine.FileManager.GetPathAsync(instance.AudioFilename, Constants.Directories.AUDIO_DIRECTORY_NAME);
            string artworkUri = await engine.FileManager.GetPathAsync(instance.ArticleSet.Series.ImageName1x1, Constants.Directories.IMAGES_DIRECTORY_NAME);
            var artworkImage = Android.Graphics.BitmapFactory.DecodeFile(artworkUri);
            AudioPlayerServiceItem item = new AudioPlayerServiceItem()
            {
                TrackIndex = trackIndex,
                InstanceCode = instance.Code,
                AudioUri = audioUri,
                ArtworkUri = artworkUri,
                ArtworkImage = artworkImage,
                SeriesTitle = HtmlRenderHelpers.StripFormattingMarkup(instance.ArticleSet.Series.Title),
                EpisodeTitle = HtmlRenderHelpers.StripFormattingMarkup(instance.ArticleSet.Title)
            };

            return item;
        }

        // The result decides whether Load goes on to prepare the player.
        private async Task<bool> DownloadPlaybackItemAudioIfNotExistsAsync(AudioPlayerServiceItem item)
        {
            SatoriReaderEngine engine = await GetSatoriReaderEngineAsync();
            return await AudioUtilities.DownloadAudioIfNotExistsAsync(engine, item.InstanceCode, false);
        }

        // Differs from DownloadPlaybackItemAudioIfNotExistsAsync only by passing true as the last
        // argument. OnError reloads the track only when this returns true.
        private async Task<bool> RedownloadPlaybackItemAudioAsync(AudioPlayerServiceItem item)
        {
            SatoriReaderEngine engine = await GetSatoriReaderEngineAsync();
            return await AudioUtilities.DownloadAudioIfNotExistsAsync(engine, item.InstanceCode, true);
        }

        // Reuses the running application's engine when there is one. Otherwise it builds the
        // Android file manager, environment, logger and subscription manager, creates the
        // application, and reads Current.Engine again.
        private async Task<SatoriReaderEngine> GetSatoriReaderEngineAsync()
        {
            if (SatoriReaderApplication.Current != null && SatoriReaderApplication.Current.Engine != null)
            {
                return SatoriReaderApplication.Current.Engine;
            }

            var fileManager = new AndroidSimpleFileManager(this.ApplicationContext);
            var environment = new AndroidEnvironment(this.ApplicationContext);
            var logger = await AndroidLogger.CreateAsync(fileManager, environment.BuildNumber);
            var subscriptionManager = new AndroidSubscriptionManager(logger);
            await SatoriReaderApplication.CreateAsync(fileManager, environment, subscriptionManager, logger);
            return SatoriReaderApplication.Current.Engine;
        }

        // Returns null if the engine cannot be obtained, writing the reason to the console.
        private async Task<ILogger> GetLogger()
        {
            try
            {
                var engine = await this.GetSatoriReaderEngineAsync();
                return engine.Logger;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("Could not get logger. " + e.Message);
                return null;
            }
        }

        // The first successfully read level is cached in logLevel. On failure the default is
        // returned without being cached, so the next call tries again.
        private async Task<string> GetLogLevel()
        {
            try
            {
                if (this.logLevel != null)
                {
                    return this.logLevel;
                }

                var engine = await this.GetSatoriReaderEngineAsync();
                this.logLevel = await engine.DataStore.DeviceSettings.GetDevicePreferenceAsync(Constants.Preferences.DEVICE_LOGGING_LEVEL, Constants.Defaults.DEVICE_LOGGING_LEVEL);
                return this.logLevel;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("Could not get log level. " + e.Message);
                return Constants.Defaults.DEVICE_LOGGING_LEVEL;
            }
        }

        // Blocks on GetLogger's result and does not await LogErrorAsync. If anything throws here,
        // it falls back to a console line with the format text.
        private void LogError(System.Exception e, string format, params object[] messageArgs)
        {
            try
            {
                var logger = this.GetLogger().Result;
                if (logger != null)
                {
                    logger.LogErrorAsync(e, COMPONENT_NAME, format, messageArgs);
                }
            }
            catch
            {
                System.Console.WriteLine("Could not log error message: " + format);
            }
        }

        // Logs only when the level, trimmed and lower-cased, equals "verbose"; for example, "
        // Verbose " passes. It blocks on both lookups the same way LogError does.
        private void LogVerbose(string format, params object[] messageArgs)
        {
            try
            {
                string logLevel = this.GetLogLevel().Result;
                if (logLevel != null && logLevel.Trim().ToLowerInvariant() == "verbose")
                {
                    var logger = this.GetLogger().Result;
                    if (logger != null)
                    {
                        logger.LogInfoAsync(COMPONENT_NAME, format, messageArgs);
                    }
                }
            }
            catch
            {
                System.Console.WriteLine("Could not log verbose message: " + format);
            }
        }

        #endregion
    }
}
