/*
 * Connects an activity to AudioPlayerService through a MediaBrowserCompat, then drives playback
 * through a MediaControllerCompat that is created once the connection succeeds. Commands arrive as
 * protocol URLs, are parsed into an action with parameters, and are sent either as transport
 * controls or as named session commands with Bundle arguments, with seconds converted to
 * milliseconds. The service reports back through MediaCallback, whose handlers update the cached
 * state, track, position, duration, rate, instance code and mode fields and raise AudioLoaded and
 * AudioPlaybackStateChanged. SetUp must run and the connection must complete before commands have
 * any effect, and TearDown releases both objects so SetUp can connect again.
 */
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Support.V4.Media;
using Android.Support.V4.Media.Session;
using Android.Text.Style;
using QuaviLio.SatoriReader.Mobile;
using QuaviLio.Meltetec.Common;
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Essentials;
using Activity = Android.App.Activity;
using Notification = Android.App.Notification;
using NotificationManager = Android.App.NotificationManager;
using SystemClass = Java.Lang.JavaSystem;

namespace SatoriReaderMobile.Droid
{
    /// <summary>
    /// Client to control the <see cref="AudioPlayerService"/>.
    /// </summary>
    public class AudioPlayerClient
    {
        /// <summary>
        /// Raised when the cached state leaves Loading, either because metadata with a positive
        /// duration arrives or because a non-buffering playback state arrives.
        /// </summary>
        public delegate void OnAudioLoaded();
        /// <summary>
        /// Raised with a snapshot of the cached fields after every playback state or metadata
        /// callback; position and duration are in milliseconds as the session reports them.
        /// </summary>
        public delegate void OnAudioPlaybackStateChanged(AudioPlayerState state, int trackIndex, long position, long duration, float playbackRate, string instanceCode, AudioPlayerMode mode);

        #region Fields [private]

        private Activity activity;
        private MediaCallback mediaCallback;
        private SubscriptionCallback subscriptionCallback;
        /// <summary>
        /// Assigned only inside the Connected callback, so it stays null until the browser
        /// connects, and SessionIsReady treats null as not ready.
        /// </summary>
        private MediaControllerCompat mediaController;
        private MediaBrowserCompat mediaBrowser;
        /// <summary>
        /// Written by both callbacks; a value of Loading is what lets the next change raise
        /// AudioLoaded.
        /// </summary>
        private AudioPlayerState state;
        private AudioPlayerMode mode;
        private int trackIndex;
        /// <summary>
        /// Holds the position from the last playback state callback and is reset to 0 by metadata
        /// without a duration; nothing updates it between callbacks.
        /// </summary>
        private long position;
        private long duration;
        private float playbackRate;
        private string instanceCode;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="activity">
        /// Activity which will be used to connect to the media session.
        /// </param>
        public AudioPlayerClient(Activity activity)
        {
            // The activity is the context for the browser and controller, and the controller is
            // attached to it once connected.
            this.activity = activity;
        }

        #endregion

        #region Methods [public]

        /// <summary>
        /// Set up the media browser session.
        /// </summary>
        public void SetUp()
        {
            try
            {
                // Calling SetUp again while a browser exists does nothing. TearDown clears the
                // browser, so a later SetUp connects again.
                if (mediaBrowser == null)
                {
                    // The callbacks are built once for each new browser, and the lambdas below
                    // write directly into this instance's fields.
                    mediaCallback = new MediaCallback();

                    mediaCallback.PlaybackStateChanged = (state) =>
                    {
                        // Any state other than playing or buffering, such as stopped or error, is
                        // reported as Paused.
                        AudioPlayerState internalState = AudioPlayerState.Paused;

                        if (state.State == PlaybackStateCompat.StatePlaying)
                        {
                            internalState = AudioPlayerState.Playing;
                        }
                        else if (state.State == PlaybackStateCompat.StatePaused)
                        {
                            internalState = AudioPlayerState.Paused;
                        }
                        else if (state.State == PlaybackStateCompat.StateBuffering)
                        {
                            // Buffering is reported as Loading, so a later playing or paused
                            // state passes the check below and raises AudioLoaded again.
                            internalState = AudioPlayerState.Loading;
                        }

                        // Copied before the event is raised so that listeners see the new position
                        // and speed.
                        this.position = state.Position;
                        this.playbackRate = state.PlaybackSpeed;

                        // Workaround for cases when initial AudioLoaded event is missed.
                        if (this.state == AudioPlayerState.Loading && internalState != AudioPlayerState.Loading)
                        {
                            InvokeAudioLoadedEvent();
                        }

                        // Assigned only after the check above, because that check compares the
                        // previous cached state with the new one.
                        this.state = internalState;

                        InvokeAudioPlaybackStateChangedEvent();
                    };

                    mediaCallback.MetadataChanged = (metadata) =>
                    {
                        // MediaMetadataCompat.GetLong returns 0 for a missing key, so metadata
                        // without a duration takes the Loading branch below.
                        duration = metadata.GetLong(MediaMetadataCompat.MetadataKeyDuration);
                        // The track number is read as a long and narrowed to int.
                        trackIndex = (int)metadata.GetLong(MediaMetadataCompat.MetadataKeyTrackNumber);
                        instanceCode = metadata.GetString("INSTANCE_CODE");

                        string modeString = metadata.GetString("PLAYBACK_MODE");
                        // A missing or unknown mode string falls back to Continuous.
                        mode = EnumUtilities.ParseOrDefault<AudioPlayerMode>(modeString, AudioPlayerMode.Continuous);

                        // Example: metadata with duration 0 sets Loading and position 0; later
                        // metadata with duration 180000 raises AudioLoaded and sets Paused.
                        if (duration <= 0)
                        {
                            this.state = AudioPlayerState.Loading;
                            position = 0;
                        }
                        else
                        {
                            if (this.state == AudioPlayerState.Loading)
                            {
                                InvokeAudioLoadedEvent();
                            }

                            // Metadata with a duration always sets Paused, even during playback;
                            // the cached state changes again only when the next playback state
                            // callback arrives.
                            this.state = AudioPlayerState.Paused;
                        }

                        InvokeAudioPlaybackStateChangedEvent();
                    };

                    this.subscriptionCallback = new SubscriptionCallback();
                    // The children of the root are not used by this client.
                    subscriptionCallback.ChildrenLoaded = (parentId, children) => { };
                    subscriptionCallback.ErrorOccurred = (id) => Console.WriteLine("Error loading media.");
                    var connectionCallback = new ConnectionCallback();

                    connectionCallback.ConnectionFailed = () => Console.WriteLine("Connection failed.");
                    connectionCallback.ConnectionSuspended = () => Console.WriteLine("Connection suspended.");
                    // The session token is only available after connecting, so the controller is
                    // built here; registering the callback before attaching it means later state
                    // changes reach the handlers above.
                    connectionCallback.Connected = () =>
                    {
                        try
                        {
                            var mediaId = mediaBrowser.Root;
                            mediaBrowser.Subscribe(mediaId, subscriptionCallback);
                            mediaController = new MediaControllerCompat(activity, mediaBrowser.SessionToken);
                            mediaController.RegisterCallback(mediaCallback);
                            MediaControllerCompat.SetMediaController(activity, mediaController);
                        }
                        catch (Exception ex)
                        {
                            // A failure here leaves mediaController null or unregistered, so every
                            // command is dropped until a new SetUp.
                            Console.WriteLine("Caught exception in MediaControllerCompat.ConnectionCallback. {0}", ex.Message);
                        }
                    };

                    // The ComponentName points at AudioPlayerService in this app, and no root
                    // hints are passed.
                    mediaBrowser = new MediaBrowserCompat(activity, new ComponentName(activity, Java.Lang.Class.FromType(typeof(AudioPlayerService))),
                        connectionCallback, null);

                    // Connect returns immediately; success or failure is reported later through
                    // connectionCallback.
                    mediaBrowser.Connect();
                }
            }
            catch (Exception ex)
            {
                // If the exception comes before mediaBrowser is assigned, a later SetUp tries
                // again; otherwise the half-built browser blocks it until TearDown.
                Console.WriteLine("Could not set up media browser session. " + ex.Message);
            }
        }

        /// <summary>
        /// Tear down the media browser to free up resources.
        /// </summary>
        public void TearDown()
        {
            // Dispose of the media controller
            try
            {
                if (mediaController != null)
                {
                    // Unregistering stops this client from raising further events for the old
                    // session.
                    mediaController.UnregisterCallback(mediaCallback);
                    mediaController = null;
                }
            }
            catch (ObjectDisposedException ex)
            {
                Console.WriteLine("Could not tear down media controller: " + ex.Message);
                // The reference is cleared even on failure, so SetUp can build a fresh controller.
                mediaController = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Could not tear down media controller: " + ex.Message);
                mediaController = null;
            }

            // Dispose of the media browser
            try
            {
                // Unsubscribe is only valid on a connected browser. Disconnect also cancels a
                // pending or failed connection, so a later SetUp creates a new browser.
                if (mediaBrowser != null)
                {
                    if (mediaBrowser.IsConnected)
                    {
                        // Uses the same root id and callback object that Connected passed to
                        // Subscribe.
                        mediaBrowser.Unsubscribe(mediaBrowser.Root, subscriptionCallback);
                    }
                    mediaBrowser.Disconnect();
                    mediaBrowser = null;
                }
            }
            catch (ObjectDisposedException ex)
            {
                Console.WriteLine("Could not tear down media browser: " + ex.Message);
                // Clearing the field even on failure is what lets the next SetUp create a new
                // browser.
                mediaBrowser = null;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Could not tear down media browser: " + ex.Message);
                mediaBrowser = null;
            }
        }

        /// <summary>
        /// Each action supplies defaults for missing parameters, and numbers are parsed with the
        /// invariant culture, so "1.5" reads the same under any device locale.
        /// </summary>
        public void ProcessSatoriReaderProtocolUrl(string url)
        {
            AudioCommand command = SatoriProtocolHandler.GetAudioCommand(url);

            switch (command.Action)
            {
                case "prepare":
                    string tracksJson = command.GetParameter(AudioCommandParameters.TRACKS_JSON, null);
                    // "none-set" is passed on unchanged when the URL carries no mode.
                    string playbackMode = command.GetParameter(AudioCommandParameters.PLAYBACK_MODE, "none-set");
                    string trackIndexString = command.GetParameter(AudioCommandParameters.TRACK_INDEX, "0");
                    string startPlaybackImmediatelyString = command.GetParameter(AudioCommandParameters.START_PLAYBACK_IMMEDIATELY, "false");

                    int trackIndex = 0;
                    // On failure TryParse writes 0, so a malformed index starts at the first
                    // track.
                    int.TryParse(trackIndexString, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out trackIndex);

                    bool startPlaybackImmediately = false;
                    // bool.TryParse accepts "true" or "false" in any letter case; anything else
                    // leaves false.
                    bool.TryParse(startPlaybackImmediatelyString, out startPlaybackImmediately);

                    Prepare(tracksJson, playbackMode, trackIndex, startPlaybackImmediately);
                    break;

                case "play":
                    Play();
                    break;

                case "play-clip":
                    string startPositionString = command.GetParameter(AudioCommandParameters.START_POSITION, "0");
                    // A missing end position becomes -1, which PlayClip sends as -1000
                    // milliseconds.
                    string endPositionString = command.GetParameter(AudioCommandParameters.END_POSITION, "-1");

                    float startPositionSeconds;
                    // An unparsable start position falls back to the beginning, 0 seconds.
                    if (!float.TryParse(startPositionString, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out startPositionSeconds)) {
                        startPositionSeconds = 0;
                    }

                    float endPositionSeconds;
                    if (!float.TryParse(endPositionString, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out endPositionSeconds))
                    {
                        endPositionSeconds = -1;
                    }

                    PlayClip(startPositionSeconds, endPositionSeconds);
                    break;

                case "pause":
                    Pause();
                    break;

                case "seek":
                    string positionString = command.GetParameter(AudioCommandParameters.POSITION, "0");
                    float seekSeconds = 0;

                    if (!float.TryParse(positionString, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out seekSeconds))
                    {
                        // Unlike the other actions, an unparsable position skips the command
                        // entirely instead of using a default.
                        break;
                    }

                    Seek(seekSeconds);
                    break;

                case "skip":
                    string directionString = command.GetParameter(AudioCommandParameters.SKIP_DIRECTION, "0");
                    int direction = 0;

                    int newDirection;
                    // A non-numeric direction stays 0, which Skip treats as forward.
                    if (int.TryParse(directionString, out newDirection))
                    {
                        direction = newDirection;
                    }

                    Skip(direction);
                    break;

                case "set-playback-rate":
                    string rateString = command.GetParameter(AudioCommandParameters.RATE, "1.0");
                    float rate = 0;

                    float.TryParse(rateString, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out rate);

                    // A zero or unparsable rate becomes 1.0: "abc" parses to 0 and then 1.0 is
                    // used; negative values pass through unchanged.
                    if (rate == 0)
                    {
                        rate = 1.0f;
                    }

                    SetPlaybackRate(rate);
                    break;

                default:
                    Console.WriteLine("Unexpected action: " + command.Action);
                    break;
            }
        }

        /// <summary>
        /// Sends the track list as JSON to the service; the loaded track is reported later through
        /// the metadata callback. mode must not be null because ToString is called on it.
        /// </summary>
        public void Prepare(string tracksJson, string mode, int trackIndex, bool startPlaybackImmediately)
        {
            // Before the connection completes, the command is dropped rather than queued; the same
            // holds for every command below.
            if (!SessionIsReady())
            {
                return;
            }

            Bundle args = new Bundle();

            args.PutString("TRACKS_JSON", tracksJson);
            args.PutString("PLAYBACK_MODE", mode.ToString());
            args.PutInt("INITIAL_TRACK_INDEX", trackIndex);
            args.PutBoolean("START_PLAYBACK_IMMEDIATELY", startPlaybackImmediately);

            // The Bundle keys here must match the keys the service reads for the "PREPARE"
            // command.
            mediaController.SendCommand("PREPARE", args, null);
        }

        /// <summary>
        /// Request that the audio service start playing.
        /// </summary>
        public void Play()
        {
            if (!SessionIsReady())
            {
                return;
            }

            MediaControllerCompat.TransportControls transportControls = mediaController.GetTransportControls();
            transportControls.Play();
        }

        /// <summary>
        /// toggle the playing or paused state of the audio service.
        /// </summary>
        public void TogglePlayingState()
        {
            if (!SessionIsReady())
            {
                return;
            }

            MediaControllerCompat.TransportControls transportControls = mediaController.GetTransportControls();

            // Reads the controller's live playback state rather than the cached field, so
            // buffering, stopped or error all lead to Play.
            if (mediaController.PlaybackState.State == PlaybackStateCompat.StatePlaying)
            {
                transportControls.Pause();
            }
            else
            {
                transportControls.Play();
            }
        }

        public void PlayClip(float startPositionSeconds, float endPositionSeconds)
        {
            if (!SessionIsReady())
            {
                return;
            }

            // Seconds are floored to whole milliseconds: 1.2345 becomes 1234, and an end of -1
            // becomes -1000.
            int startPositionMillis = (int)Math.Floor(startPositionSeconds * 1000);
            int endPositionMillis = (int)Math.Floor(endPositionSeconds * 1000);

            Bundle args = new Bundle();
            args.PutInt("START_POSITION", startPositionMillis);
            args.PutInt("END_POSITION", endPositionMillis);
            // The Bundle keys must match the keys the service reads for "PLAY_CLIP".
            mediaController.SendCommand("PLAY_CLIP", args, null);
        }

        public void Pause()
        {
            if (!SessionIsReady())
            {
                return;
            }

            MediaControllerCompat.TransportControls transportControls = mediaController.GetTransportControls();
            transportControls.Pause();
        }

        public void Seek(float positionSeconds)
        {
            if (!SessionIsReady())
            {
                return;
            }

            // Example: 2.5 seconds becomes 2500 milliseconds, widened to a long for SeekTo.
            int positionMillis = (int)Math.Floor(positionSeconds * 1000);
            MediaControllerCompat.TransportControls transportControls = mediaController.GetTransportControls();
            transportControls.SeekTo(positionMillis);
        }

        public void Skip(int direction)
        {
            if (!SessionIsReady())
            {
                return;
            }

            MediaControllerCompat.TransportControls transportControls = mediaController.GetTransportControls();

            // Only the sign matters: any negative value rewinds, and zero or positive
            // fast-forwards by whatever step the service uses.
            if (direction < 0)
            {
                transportControls.Rewind();
            }
            else
            {
                transportControls.FastForward();
            }
        }

        public void SetPlaybackRate(float rate)
        {
            if (!SessionIsReady())
            {
                return;
            }

            Bundle args = new Bundle();
            args.PutFloat("RATE", rate);
            // The rate is sent as given; the speed actually applied comes back as PlaybackSpeed in
            // the next playback state callback.
            mediaController.SendCommand("SET_PLAYBACK_RATE", args, null);
        }

        public event OnAudioLoaded AudioLoaded;
        public event OnAudioPlaybackStateChanged AudioPlaybackStateChanged;

        private void InvokeAudioLoadedEvent()
        {
            // The null check avoids a NullReferenceException when no listener has subscribed.
            if (AudioLoaded != null)
            {
                AudioLoaded();
            }
        }

        private void InvokeAudioPlaybackStateChangedEvent()
        {
            if (AudioPlaybackStateChanged != null)
            {
                AudioPlaybackStateChanged(this.state, this.trackIndex, this.position, this.duration, this.playbackRate, this.instanceCode, this.mode);
            }
        }

        #endregion

        #region Methods [private]

        /// <summary>
        /// Ready means Connected has built the controller and the session reports ready; any
        /// exception during the check counts as not ready.
        /// </summary>
        private bool SessionIsReady()
        {
            try
            {
                if (mediaController == null || !mediaController.IsSessionReady)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Unexpected exception while checking session readiness: " + ex.Message);
                return false;
            }

            return true;
        }

        #endregion

        #region Inner classes

        /// <summary>
        /// Forwards controller callbacks to the lambdas set in SetUp; PlaybackStateChanged is
        /// invoked without a null check, so it must be assigned before the callback is registered.
        /// </summary>
        private class MediaCallback : MediaControllerCompat.Callback
        {
            public Action<PlaybackStateCompat> PlaybackStateChanged { get; set; }
            public Action<MediaMetadataCompat> MetadataChanged { get; set; }

            public override void OnPlaybackStateChanged(PlaybackStateCompat state)
            {
                PlaybackStateChanged(state);
            }

            public override void OnAudioInfoChanged(MediaControllerCompat.PlaybackInfo info)
            {
                // Audio info changes fall through to the base handler and are not forwarded.
                base.OnAudioInfoChanged(info);
            }

            public override void OnMetadataChanged(MediaMetadataCompat metadata)
            {
                if (MetadataChanged != null)
                {
                    MetadataChanged(metadata);
                }
            }
        }

        /// <summary>
        /// Both delegates are invoked without null checks, so SetUp assigns them before the
        /// subscription is made.
        /// </summary>
        private class SubscriptionCallback : MediaBrowserCompat.SubscriptionCallback
        {
            public Action<string, IList<MediaBrowserCompat.MediaItem>> ChildrenLoaded { get; set; }
            public Action<string> ErrorOccurred { get; set; }

            public override void OnChildrenLoaded(string parentId, IList<MediaBrowserCompat.MediaItem> children)
            {
                ChildrenLoaded(parentId, children);
            }

            public override void OnError(string id)
            {
                ErrorOccurred(id);
            }
        }

        /// <summary>
        /// All three delegates are invoked without null checks, so each must be set before Connect
        /// is called, as SetUp does.
        /// </summary>
        private class ConnectionCallback : MediaBrowserCompat.ConnectionCallback
        {
            public Action Connected { get; set; }
            public Action ConnectionFailed { get; set; }
            public Action ConnectionSuspended { get; set; }

            public override void OnConnected()
            {
                Connected();
            }

            public override void OnConnectionFailed()
            {
                ConnectionFailed();
            }

            public override void OnConnectionSuspended()
            {
                ConnectionSuspended();
            }
        }

        #endregion
    }
}
