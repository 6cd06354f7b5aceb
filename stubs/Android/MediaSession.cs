// Stand-in for the Android platform: the media browser, session and controller classes
// (Android.Support.V4.Media(.Session), AndroidX.Media(.Session)). They join a MediaBrowserCompat
// client to a MediaBrowserServiceCompat in this process: connecting binds the service (created on
// first use), controller commands reach the session's callback and session updates reach the
// controllers' callbacks, all on the UI thread.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Media.Session;
using AndroidX.Media;

namespace Android.Support.V4.Media
{
    /// <summary>
    /// A client connection to a media browser service of the app.
    /// </summary>
    public class MediaBrowserCompat : Java.Lang.Object
    {
        #region Fields

        private readonly Context context;
        private readonly ComponentName serviceComponent;
        private readonly ConnectionCallback callback;
        private readonly Bundle rootHints;
        private readonly Dictionary<string, SubscriptionCallback> subscriptions = new Dictionary<string, SubscriptionCallback>();
        private MediaBrowserServiceCompat service;
        private string root;
        private MediaSessionCompat.Token sessionToken;

        #endregion

        #region Constructors

        public MediaBrowserCompat(Context context, ComponentName serviceComponent, ConnectionCallback callback, Bundle rootHints)
        {
            this.context = context;
            this.serviceComponent = serviceComponent;
            this.callback = callback;
            this.rootHints = rootHints;
        }

        #endregion

        #region Public Members

        public bool IsConnected => this.service != null;

        public string Root => this.IsConnected ? this.root : throw new InvalidOperationException("Root is only available while connected.");

        public MediaSessionCompat.Token SessionToken => this.IsConnected ? this.sessionToken : throw new InvalidOperationException("SessionToken is only available while connected.");

        /// <summary>
        /// On the UI thread: binds the service, asks it for its root and tells the callback.
        /// </summary>
        public void Connect()
        {
            // No check of the connection state here, unlike the library, which throws
            // IllegalStateException when Connect is called while the browser is already connecting
            // or connected.
            Looper.MainLooper.Post(() =>
            {
                var service = (MediaBrowserServiceCompat)Service.Bind(this.serviceComponent.Class.Type);
                // The app's own process stands for the client's uid.
                var root = service.OnGetRoot(this.context.PackageName, System.Environment.ProcessId, this.rootHints);
                if (root == null)
                {
                    service.Unbind();
                    this.callback.OnConnectionFailed();
                    return;
                }
                this.root = root.RootId;
                this.sessionToken = service.SessionToken;
                this.service = service;
                this.callback.OnConnected();
            });
        }

        public void Disconnect()
        {
            this.service?.Unbind();
            this.service = null;
            lock (this.subscriptions)
            {
                this.subscriptions.Clear();
            }
        }

        /// <summary>
        /// The service loads the children of the item; they reach the callback on the UI thread
        /// while the subscription lasts.
        /// </summary>
        public void Subscribe(string parentId, SubscriptionCallback callback)
        {
            // No argument checks here, unlike the library, which throws IllegalArgumentException
            // for an empty parentId or a null callback.
            var service = this.service;
            lock (this.subscriptions)
            {
                this.subscriptions[parentId] = callback;
            }
            Looper.MainLooper.Post(() => service.OnLoadChildren(parentId, new MediaBrowserServiceCompat.Result(children => Looper.MainLooper.Post(() =>
            {
                bool subscribed;
                lock (this.subscriptions)
                {
                    subscribed = this.subscriptions.TryGetValue(parentId, out var current) && current == callback;
                }
                if (subscribed)
                {
                    callback.OnChildrenLoaded(parentId, children);
                }
            }))));
        }

        public void Unsubscribe(string parentId, SubscriptionCallback callback)
        {
            lock (this.subscriptions)
            {
                // The callback argument is ignored and the subscription for parentId is dropped
                // whatever callback it holds, while the library removes only the subscription of
                // the callback it is given.
                this.subscriptions.Remove(parentId);
            }
        }

        #endregion

        #region Inner Classes

        public class ConnectionCallback : Java.Lang.Object
        {
            public virtual void OnConnected()
            {
            }

            public virtual void OnConnectionFailed()
            {
            }

            public virtual void OnConnectionSuspended()
            {
            }
        }

        public class SubscriptionCallback : Java.Lang.Object
        {
            public virtual void OnChildrenLoaded(string parentId, IList<MediaItem> children)
            {
            }

            public virtual void OnError(string parentId)
            {
            }
        }

        public class MediaItem : Java.Lang.Object
        {
        }

        #endregion
    }

    /// <summary>
    /// What is playing: title, artist, duration, track number and the app's own keys.
    /// </summary>
    public class MediaMetadataCompat : Java.Lang.Object
    {
        public const string MetadataKeyTitle = "android.media.metadata.TITLE";
        public const string MetadataKeyArtist = "android.media.metadata.ARTIST";
        public const string MetadataKeyDuration = "android.media.metadata.DURATION";
        public const string MetadataKeyTrackNumber = "android.media.metadata.TRACK_NUMBER";

        private readonly Bundle values;

        private MediaMetadataCompat(Bundle values)
        {
            this.values = values;
        }

        public long GetLong(string key) => this.values.Get<long>(key);

        public string GetString(string key) => this.values.GetString(key);

        public class Builder : Java.Lang.Object
        {
            private readonly Bundle values = new Bundle();

            public Builder PutString(string key, string value)
            {
                this.values.PutString(key, value);
                return this;
            }

            public Builder PutLong(string key, long value)
            {
                this.values.Put(key, value);
                return this;
            }

            public MediaMetadataCompat Build() => new MediaMetadataCompat(this.values);
        }
    }
}

namespace Android.Support.V4.Media.Session
{
    /// <summary>
    /// A media session: it takes commands through its callback and tells its controllers about
    /// playback state and metadata.
    /// </summary>
    public class MediaSessionCompat : Java.Lang.Object
    {
        #region Fields

        private readonly List<MediaControllerCompat.Callback> controllerCallbacks = new List<MediaControllerCompat.Callback>();
        private Callback callback;

        #endregion

        #region Constructors

        public MediaSessionCompat(Context context, string tag)
        {
            this.SessionToken = new Token(this);
            this.Controller = new MediaControllerCompat(context, this.SessionToken);
        }

        #endregion

        #region Public Members

        public Token SessionToken { get; }

        public MediaControllerCompat Controller { get; }

        public bool Active { get; set; }

        internal PlaybackStateCompat PlaybackState { get; private set; }

        internal PendingIntent SessionActivity { get; private set; }

        public void SetCallback(Callback callback)
        {
            this.callback = callback;
        }

        public void SetPlaybackState(PlaybackStateCompat state)
        {
            this.PlaybackState = state;
            this.TellControllers(callback => callback.OnPlaybackStateChanged(state));
        }

        public void SetMetadata(MediaMetadataCompat metadata)
        {
            // The metadata is only passed on to the controller callbacks and is not kept, unlike
            // the library, where the controller can read back the last metadata set.
            this.TellControllers(callback => callback.OnMetadataChanged(metadata));
        }

        public void SetSessionActivity(PendingIntent pi)
        {
            this.SessionActivity = pi;
        }

        #endregion

        #region Internal Members

        internal void AddControllerCallback(MediaControllerCompat.Callback callback)
        {
            lock (this.controllerCallbacks)
            {
                this.controllerCallbacks.Add(callback);
            }
        }

        internal void RemoveControllerCallback(MediaControllerCompat.Callback callback)
        {
            lock (this.controllerCallbacks)
            {
                this.controllerCallbacks.Remove(callback);
            }
        }

        /// <summary>
        /// Runs a command on the session's callback on the UI thread.
        /// </summary>
        internal void Dispatch(Action<Callback> command)
        {
            Looper.MainLooper.Post(() =>
            {
                var callback = this.callback;
                if (callback != null)
                {
                    command(callback);
                }
            });
        }

        /// <summary>
        /// A media button press for one of the PlaybackStateCompat actions, as the session's
        /// callback takes it by default.
        /// </summary>
        internal void DispatchMediaButton(long action)
        {
            switch (action)
            {
                case PlaybackStateCompat.ActionPlay:
                    this.Dispatch(callback => callback.OnPlay());
                    break;
                case PlaybackStateCompat.ActionPause:
                    this.Dispatch(callback => callback.OnPause());
                    break;
                case PlaybackStateCompat.ActionStop:
                    this.Dispatch(callback => callback.OnStop());
                    break;
                case PlaybackStateCompat.ActionRewind:
                    this.Dispatch(callback => callback.OnRewind());
                    break;
                case PlaybackStateCompat.ActionFastForward:
                    this.Dispatch(callback => callback.OnFastForward());
                    break;
                case PlaybackStateCompat.ActionSkipToPrevious:
                    this.Dispatch(callback => callback.OnSkipToPrevious());
                    break;
                case PlaybackStateCompat.ActionSkipToNext:
                    this.Dispatch(callback => callback.OnSkipToNext());
                    break;
            }
        }

        #endregion

        #region Private Members

        private void TellControllers(Action<MediaControllerCompat.Callback> call)
        {
            MediaControllerCompat.Callback[] callbacks;
            lock (this.controllerCallbacks)
            {
                callbacks = this.controllerCallbacks.ToArray();
            }
            foreach (var callback in callbacks)
            {
                Looper.MainLooper.Post(() => call(callback));
            }
        }

        #endregion

        #region Inner Classes

        public sealed class Token : Java.Lang.Object
        {
            internal Token(MediaSessionCompat session)
            {
                this.Session = session;
            }

            internal MediaSessionCompat Session { get; }
        }

        public abstract class Callback : Java.Lang.Object
        {
            public virtual void OnPlay()
            {
            }

            public virtual void OnPause()
            {
            }

            public virtual void OnStop()
            {
            }

            public virtual void OnSkipToPrevious()
            {
            }

            public virtual void OnSkipToNext()
            {
            }

            public virtual void OnRewind()
            {
            }

            public virtual void OnFastForward()
            {
            }

            public virtual void OnSeekTo(long pos)
            {
            }

            public virtual void OnCommand(string command, Bundle extras, ResultReceiver cb)
            {
            }
        }

        #endregion
    }

    /// <summary>
    /// Controls a media session from the app's screens.
    /// </summary>
    public class MediaControllerCompat : Java.Lang.Object
    {
        private readonly MediaSessionCompat session;

        public MediaControllerCompat(Context context, MediaSessionCompat.Token sessionToken)
        {
            this.session = sessionToken.Session;
        }

        // The session is in this process, so it is ready as soon as the controller exists.
        public bool IsSessionReady => true;

        public PlaybackStateCompat PlaybackState => this.session.PlaybackState;

        public PendingIntent SessionActivity => this.session.SessionActivity;

        // Media keys are not simulated, so the activity's controller is not kept.
        public static void SetMediaController(Activity activity, MediaControllerCompat mediaController)
        {
        }

        public void RegisterCallback(Callback callback) => this.session.AddControllerCallback(callback);

        public void UnregisterCallback(Callback callback) => this.session.RemoveControllerCallback(callback);

        public TransportControls GetTransportControls() => new TransportControls(this.session);

        public void SendCommand(string command, Bundle args, ResultReceiver cb)
        {
            // Any command string is passed on here, an empty one included, unlike the library,
            // which throws IllegalArgumentException for a null or empty command.
            this.session.Dispatch(callback => callback.OnCommand(command, args, cb));
        }

        public sealed class TransportControls : Java.Lang.Object
        {
            private readonly MediaSessionCompat session;

            internal TransportControls(MediaSessionCompat session)
            {
                this.session = session;
            }

            public void Play() => this.session.Dispatch(callback => callback.OnPlay());
            public void Pause() => this.session.Dispatch(callback => callback.OnPause());
            public void SeekTo(long pos) => this.session.Dispatch(callback => callback.OnSeekTo(pos));
            public void Rewind() => this.session.Dispatch(callback => callback.OnRewind());
            public void FastForward() => this.session.Dispatch(callback => callback.OnFastForward());
        }

        public abstract class Callback : Java.Lang.Object
        {
            public virtual void OnPlaybackStateChanged(PlaybackStateCompat state)
            {
            }

            public virtual void OnMetadataChanged(MediaMetadataCompat metadata)
            {
            }

            public virtual void OnAudioInfoChanged(PlaybackInfo info)
            {
            }
        }

        public sealed class PlaybackInfo : Java.Lang.Object
        {
            private PlaybackInfo()
            {
            }
        }
    }

    public class PlaybackStateCompat : Java.Lang.Object
    {
        public const int StateStopped = 1;
        public const int StatePaused = 2;
        public const int StatePlaying = 3;
        public const int StateBuffering = 6;
        public const int StateConnecting = 8;

        public const long ActionStop = 1;
        public const long ActionPause = 2;
        public const long ActionPlay = 4;
        public const long ActionRewind = 8;
        public const long ActionSkipToPrevious = 16;
        public const long ActionSkipToNext = 32;
        public const long ActionFastForward = 64;

        private PlaybackStateCompat(int state, long position, float playbackSpeed, long actions)
        {
            this.State = state;
            this.Position = position;
            this.PlaybackSpeed = playbackSpeed;
            this.Actions = actions;
        }

        public int State { get; }
        public long Position { get; }
        public float PlaybackSpeed { get; }
        public long Actions { get; }

        public class Builder : Java.Lang.Object
        {
            private int state;
            private long position;
            private float playbackSpeed;
            private long actions;

            public Builder SetState(int state, long position, float playbackSpeed)
            {
                this.state = state;
                this.position = position;
                this.playbackSpeed = playbackSpeed;
                return this;
            }

            public Builder SetActions(long actions)
            {
                this.actions = actions;
                return this;
            }

            public PlaybackStateCompat Build() => new PlaybackStateCompat(this.state, this.position, this.playbackSpeed, this.actions);
        }
    }
}

namespace AndroidX.Media
{
    /// <summary>
    /// A service that media browsers connect to; it gives their root and the session to control.
    /// </summary>
    public abstract class MediaBrowserServiceCompat : Service
    {
        public MediaSessionCompat.Token SessionToken { get; set; }

        public abstract BrowserRoot OnGetRoot(string clientPackageName, int clientUid, Bundle rootHints);

        public abstract void OnLoadChildren(string parentId, Result result);

        public class BrowserRoot : Java.Lang.Object
        {
            public BrowserRoot(string rootId, Bundle extras)
            {
                this.RootId = rootId;
                this.Extras = extras;
            }

            public string RootId { get; }
            public Bundle Extras { get; }
        }

        /// <summary>
        /// Where the service sends the children it loaded.
        /// </summary>
        public class Result : Java.Lang.Object
        {
            private readonly Action<IList<Android.Support.V4.Media.MediaBrowserCompat.MediaItem>> send;

            internal Result(Action<IList<Android.Support.V4.Media.MediaBrowserCompat.MediaItem>> send)
            {
                this.send = send;
            }

            /// <summary>
            /// Each call reaches the client in this stub, even a second one, while the library's
            /// Result throws IllegalStateException once a result or an error has already been sent.
            /// </summary>
            public void SendResult(IList<Android.Support.V4.Media.MediaBrowserCompat.MediaItem> result) => this.send(result);
        }
    }
}

namespace AndroidX.Media.Session
{
    using Android.Support.V4.Media;

    public static class MediaButtonReceiver
    {
        /// <summary>
        /// A pending intent that presses a media button for the action: sent, it connects to the
        /// media browser service (the context) and hands the press to its session, as the receiver does.
        /// </summary>
        public static PendingIntent BuildMediaButtonPendingIntent(Context context, long action)
        {
            var component = new ComponentName(context, Java.Lang.Class.FromType(context.GetType()));
            return new PendingIntent(() =>
            {
                MediaBrowserCompat browser = null;
                var connected = new PressOnConnect(() =>
                {
                    browser.SessionToken.Session.DispatchMediaButton(action);
                    browser.Disconnect();
                });
                browser = new MediaBrowserCompat(context, component, connected, null);
                browser.Connect();
            });
        }

        private sealed class PressOnConnect : MediaBrowserCompat.ConnectionCallback
        {
            private readonly Action press;

            public PressOnConnect(Action press)
            {
                this.press = press;
            }

            public override void OnConnected() => this.press();
        }
    }
}
