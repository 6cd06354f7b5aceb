// Stand-in for the Android platform: the Android.App types the app calls (activities, services, the
// application, manifest attributes), and Device, where the host reads what the app asked the device to do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A screen of the app. The host drives its lifecycle with the Perform* methods (each runs the
    /// matching On* method on the UI thread and returns when that call returns) and reads what it
    /// started or finished in <see cref="Device"/>.
    /// </summary>
    public class Activity : Context
    {
        #region Fields

        private View contentView;

        #endregion

        #region Public Properties

        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public bool IsDestroyed { get; private set; }

        #endregion

        #region Lifecycle

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed()
        {
            this.Finish();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Recorded in Device.FinishedActivities; the host then runs pause, stop and destroy.
        /// </summary>
        public void Finish()
        {
            this.IsFinishing = true;
            Device.Record(Device.finishedActivities, this);
        }

        public virtual void FinishAndRemoveTask()
        {
            this.Finish();
        }

        /// <summary>
        /// Builds the views of the app's layout file with this id (see LayoutInflater).
        /// </summary>
        public void SetContentView(int layoutResID)
        {
            this.contentView = LayoutInflater.Inflate(this, layoutResID);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)this.contentView?.FindViewTraversal(id);
        }

        /// <summary>
        /// Runs the action at once when called on the UI thread, else queues it there.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
            {
                action();
            }
            else
            {
                Looper.MainLooper.Post(action);
            }
        }

        #endregion

        #region Host

        /// <summary>
        /// Host: creates the activity the intent names and runs create, start and resume.
        /// </summary>
        public static Activity Launch(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component.Class.Type);
            activity.Intent = intent;
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            return activity;
        }

        public void PerformCreate(Bundle savedInstanceState) => Looper.MainLooper.Send(() => this.OnCreate(savedInstanceState));
        public void PerformStart() => Looper.MainLooper.Send(this.OnStart);
        public void PerformResume() => Looper.MainLooper.Send(this.OnResume);
        public void PerformPause() => Looper.MainLooper.Send(this.OnPause);
        public void PerformStop() => Looper.MainLooper.Send(this.OnStop);
        public void PerformBackPressed() => Looper.MainLooper.Send(this.OnBackPressed);
        public void PerformNewIntent(Intent intent) => Looper.MainLooper.Send(() => this.OnNewIntent(intent));
        public void PerformSaveInstanceState(Bundle outState) => Looper.MainLooper.Send(() => this.OnSaveInstanceState(outState));
        public void PerformRestoreInstanceState(Bundle savedInstanceState) => Looper.MainLooper.Send(() => this.OnRestoreInstanceState(savedInstanceState));
        public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => Looper.MainLooper.Send(() => this.OnActivityResult(requestCode, resultCode, data));

        public void PerformDestroy()
        {
            Looper.MainLooper.Send(() =>
            {
                this.OnDestroy();
                this.IsDestroyed = true;
            });
        }

        #endregion
    }

    public enum Result
    {
        Ok = -1,
        Canceled = 0
    }

    /// <summary>
    /// The application: the context that outlives activities, and the app's manifest and folder.
    /// The folder holding AndroidManifest.xml and Resources/ is ANDROID_APP_DIR, else the program's own folder.
    /// </summary>
    public class Application : Context
    {
        private static readonly string APP_DIR_VARIABLE = "ANDROID_APP_DIR";
        private static readonly XNamespace ANDROID = "http://schemas.android.com/apk/res/android";

        private static readonly Lazy<Application> CONTEXT = new Lazy<Application>(() => new Application());
        private static readonly Lazy<AppManifest> MANIFEST = new Lazy<AppManifest>(LoadManifest);

        public static Context Context => CONTEXT.Value;

        internal static string AppDirectory
        {
            get
            {
                var folder = System.Environment.GetEnvironmentVariable(APP_DIR_VARIABLE);
                return string.IsNullOrEmpty(folder) ? AppContext.BaseDirectory : folder;
            }
        }

        internal static AppManifest Manifest => MANIFEST.Value;

        private static AppManifest LoadManifest()
        {
            var path = Path.Combine(AppDirectory, "AndroidManifest.xml");
            if (!File.Exists(path))
            {
                throw new FileNotFoundException($"The app's manifest is not at {path} (set {APP_DIR_VARIABLE} to the folder holding AndroidManifest.xml and Resources).", path);
            }
            var root = XDocument.Load(path).Root;
            return new AppManifest((string)root.Attribute("package"), (string)root.Attribute(ANDROID + "versionName"));
        }

        internal sealed record AppManifest(string Package, string VersionName);
    }

    /// <summary>
    /// A background part of the app. Created on the UI thread when first started or bound; destroyed
    /// when it is neither started nor bound.
    /// </summary>
    public abstract class Service : Context
    {
        #region Fields

        // Running services by class; touched on the UI thread only.
        private static readonly Dictionary<Type, Service> RUNNING = new Dictionary<Type, Service>();

        private int bindings;
        private bool started;
        private int? foregroundId;

        #endregion

        #region Lifecycle

        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnTaskRemoved(Intent rootIntent)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Shows the notification while the service runs in the foreground.
        /// </summary>
        public void StartForeground(int id, Notification notification)
        {
            NotificationManager.Shared.Notify(id, notification);
            this.foregroundId = id;
        }

        public void StopForeground(bool removeNotification)
        {
            if (removeNotification && this.foregroundId != null)
            {
                NotificationManager.Shared.Cancel(this.foregroundId.Value);
            }
            this.foregroundId = null;
        }

        public void StopForeground(StopForegroundFlags flags)
        {
            this.StopForeground(flags == StopForegroundFlags.Remove);
        }

        public void StopSelf()
        {
            Looper.MainLooper.Post(() =>
            {
                this.started = false;
                this.DestroyIfUnused();
            });
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// A client binds (on the UI thread); the service is created first if it is not running.
        /// </summary>
        internal static Service Bind(Type type)
        {
            var service = GetOrCreate(type);
            service.bindings++;
            return service;
        }

        internal void Unbind()
        {
            Looper.MainLooper.Post(() =>
            {
                this.bindings--;
                this.DestroyIfUnused();
            });
        }

        internal static void Start(ComponentName component)
        {
            Looper.MainLooper.Post(() => GetOrCreate(component.Class.Type).started = true);
        }

        #endregion

        #region Private Methods

        private static Service GetOrCreate(Type type)
        {
            if (!RUNNING.TryGetValue(type, out var service))
            {
                service = (Service)Activator.CreateInstance(type);
                RUNNING[type] = service;
                service.OnCreate();
            }
            return service;
        }

        private void DestroyIfUnused()
        {
            if (this.bindings <= 0 && !this.started && RUNNING.TryGetValue(this.GetType(), out var running) && running == this)
            {
                RUNNING.Remove(this.GetType());
                this.OnDestroy();
            }
        }

        #endregion
    }

    public enum StopForegroundFlags
    {
        Remove = 1
    }

    /// <summary>
    /// Host: what the app asked the device to do, in order; each list is a snapshot.
    /// </summary>
    public static class Device
    {
        internal static readonly List<Intent> startedActivities = new List<Intent>();
        internal static readonly List<Intent> startedServices = new List<Intent>();
        internal static readonly List<Activity> finishedActivities = new List<Activity>();
        internal static readonly List<AndroidX.AppCompat.App.AlertDialog> shownDialogs = new List<AndroidX.AppCompat.App.AlertDialog>();

        public static IReadOnlyList<Intent> StartedActivities => Snapshot(startedActivities);

        public static IReadOnlyList<Intent> StartedServices => Snapshot(startedServices);

        public static IReadOnlyList<Activity> FinishedActivities => Snapshot(finishedActivities);

        public static IReadOnlyList<AndroidX.AppCompat.App.AlertDialog> ShownDialogs => Snapshot(shownDialogs);

        /// <summary>
        /// The notifications showing now, by id.
        /// </summary>
        public static IReadOnlyDictionary<int, Notification> Notifications => NotificationManager.Shared.Showing();

        internal static void Record<T>(List<T> list, T item)
        {
            lock (list)
            {
                list.Add(item);
            }
        }

        private static IReadOnlyList<T> Snapshot<T>(List<T> list)
        {
            lock (list)
            {
                return list.ToArray();
            }
        }
    }

    #region Manifest Attributes

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            this.Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string[] DataHosts { get; set; }
        public string[] DataPathPrefixes { get; set; }
        public string[] DataSchemes { get; set; }
        public bool AutoVerify { get; set; }
    }

    #endregion
}
