// Stand-in for the Android platform: notifications and pending intents (Android.App, AndroidX.Core.App,
// AndroidX.Media.App). Posted notifications are kept for the host (Device.Notifications), which can
// press their actions by sending the actions' pending intents.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.App
{
    /// <summary>
    /// A built notification, as the status bar would show it.
    /// </summary>
    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public int SmallIcon { get; internal set; }
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public Bitmap LargeIcon { get; internal set; }
        public int Color { get; internal set; }
        public int Visibility { get; internal set; }
        public bool OnlyAlertOnce { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public PendingIntent DeleteIntent { get; internal set; }
        public IReadOnlyList<AndroidX.Core.App.NotificationCompat.Action> Actions { get; internal set; }
        public AndroidX.Core.App.NotificationCompat.Style Style { get; internal set; }
    }

    /// <summary>
    /// The device's notification channels and the notifications showing, by id.
    /// </summary>
    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Shared = new NotificationManager();

        private readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel>();
        private readonly Dictionary<int, Notification> showing = new Dictionary<int, Notification>();

        private NotificationManager()
        {
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (this.channels)
            {
                return this.channels.TryGetValue(channelId, out var channel) ? channel : null;
            }
        }

        /// <summary>
        /// Here a channel created again under the same id is replaced whole, whereas Android keeps
        /// the existing channel and updates only some of its settings, such as name and
        /// description.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (this.channels)
            {
                this.channels[channel.Id] = channel;
            }
        }

        public void Notify(int id, Notification notification)
        {
            lock (this.showing)
            {
                this.showing[id] = notification;
            }
        }

        public void Cancel(int id)
        {
            lock (this.showing)
            {
                this.showing.Remove(id);
            }
        }

        internal IReadOnlyDictionary<int, Notification> Showing()
        {
            lock (this.showing)
            {
                return new Dictionary<int, Notification>(this.showing);
            }
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            this.Id = id;
            this.Name = name;
            this.Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
        public bool ShouldVibrate { get; private set; }

        public void EnableVibration(bool vibration)
        {
            this.ShouldVibrate = vibration;
        }
    }

    public enum NotificationImportance
    {
        Low = 2
    }

    public enum NotificationVisibility
    {
        Public = 1
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000
    }

    /// <summary>
    /// Something the app lets the system do for it later, e.g. when a notification or one of its
    /// actions is tapped: the host calls Send.
    /// </summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        private readonly System.Action send;

        internal PendingIntent(System.Action send)
        {
            this.send = send;
        }

        /// <summary>
        /// Starts the activity (recorded in Device.StartedActivities).
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // The request code and flags are ignored here, so each call gives a new, independent
            // pending intent, whereas Android matches pending intents by request code and intent
            // and, with UpdateCurrent, updates the extras of an existing match.
            return new PendingIntent(() => context.StartActivity(intent));
        }

        public void Send()
        {
            this.send();
        }
    }
}

namespace AndroidX.Core.App
{
    using Android.App;

    public class NotificationCompat
    {
        /// <summary>
        /// A notification button: its icon, its title and what tapping it sends.
        /// </summary>
        public class Action : Java.Lang.Object
        {
            public Action(int icon, string title, PendingIntent intent)
            {
                this.Icon = icon;
                this.Title = title;
                this.ActionIntent = intent;
            }

            public int Icon { get; }
            public string Title { get; }
            public PendingIntent ActionIntent { get; }
        }

        public abstract class Style : Java.Lang.Object
        {
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification notification;
            private readonly List<Action> actions = new List<Action>();

            public Builder(Context context, string channelId)
            {
                this.notification = new Notification { ChannelId = channelId };
            }

            public Builder SetVisibility(int visibility) => this.With(n => n.Visibility = visibility);
            public Builder SetSmallIcon(int icon) => this.With(n => n.SmallIcon = icon);
            public Builder SetContentTitle(string title) => this.With(n => n.ContentTitle = title);
            public Builder SetContentText(string text) => this.With(n => n.ContentText = text);
            public Builder SetLargeIcon(Bitmap icon) => this.With(n => n.LargeIcon = icon);
            public Builder SetColor(int argb) => this.With(n => n.Color = argb);
            public Builder SetContentIntent(PendingIntent intent) => this.With(n => n.ContentIntent = intent);
            public Builder SetDeleteIntent(PendingIntent intent) => this.With(n => n.DeleteIntent = intent);
            public Builder SetOnlyAlertOnce(bool onlyAlertOnce) => this.With(n => n.OnlyAlertOnce = onlyAlertOnce);
            public Builder SetStyle(Style style) => this.With(n => n.Style = style);

            public Builder AddAction(Action action)
            {
                this.actions.Add(action);
                return this;
            }

            /// <summary>
            /// This returns the builder's one Notification each time, so setter calls made after
            /// Build still change a notification already built, whereas Android builds a new
            /// Notification on each call.
            /// </summary>
            public Notification Build()
            {
                this.notification.Actions = this.actions.ToArray();
                return this.notification;
            }

            private Builder With(System.Action<Notification> set)
            {
                set(this.notification);
                return this;
            }
        }
    }

    public class NotificationManagerCompat
    {
        private NotificationManagerCompat()
        {
        }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public void Notify(int id, Notification notification) => NotificationManager.Shared.Notify(id, notification);

        public void Cancel(int id) => NotificationManager.Shared.Cancel(id);
    }
}

namespace AndroidX.Media.App
{
    using Android.App;
    using Android.Support.V4.Media.Session;

    public class NotificationCompat
    {
        /// <summary>
        /// Media controls on a notification: which actions show when collapsed, the session they
        /// control and the cancel button.
        /// </summary>
        public class MediaStyle : AndroidX.Core.App.NotificationCompat.Style
        {
            public int[] ActionsInCompactView { get; private set; }
            public MediaSessionCompat.Token MediaSession { get; private set; }
            public bool ShowCancelButton { get; private set; }
            public PendingIntent CancelButtonIntent { get; private set; }

            public MediaStyle SetShowActionsInCompactView(params int[] actions)
            {
                this.ActionsInCompactView = actions;
                return this;
            }

            public MediaStyle SetMediaSession(MediaSessionCompat.Token token)
            {
                this.MediaSession = token;
                return this;
            }

            public MediaStyle SetShowCancelButton(bool show)
            {
                this.ShowCancelButton = show;
                return this;
            }

            public MediaStyle SetCancelButtonIntent(PendingIntent pendingIntent)
            {
                this.CancelButtonIntent = pendingIntent;
                return this;
            }
        }
    }
}
