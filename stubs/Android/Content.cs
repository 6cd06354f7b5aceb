// Stand-in for the Android platform: the Android.Content types the app calls (contexts, intents,
// the package manager and the device configuration).
using System;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// What an activity, a service and the application share: the app's package, its files folder,
    /// its system services, and starting activities and services (recorded in <see cref="Device"/>).
    /// </summary>
    public class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string WifiService = "wifi";

        // Root of the device's shared storage; a setting so each run can have its own.
        private static readonly string EXTERNAL_STORAGE_VARIABLE = "ANDROID_EXTERNAL_STORAGE";

        private static readonly PackageManager PACKAGE_MANAGER = new PackageManager();
        private static readonly Resources RESOURCES = new Resources();

        public string PackageName => Application.Manifest.Package;

        public PackageManager PackageManager => PACKAGE_MANAGER;

        public Resources Resources => RESOURCES;

        public Context ApplicationContext => Application.Context;

        /// <summary>
        /// The app's folder on shared storage: &lt;root&gt;/Android/data/&lt;package&gt;/files[/type], made if missing.
        /// The root is ANDROID_EXTERNAL_STORAGE, else a folder in the user's local application data.
        /// </summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            var root = Environment.GetEnvironmentVariable(EXTERNAL_STORAGE_VARIABLE);
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "android-external-storage");
            }
            var folder = Path.Combine(root, "Android", "data", this.PackageName, "files", type ?? "");
            Directory.CreateDirectory(folder);
            return new Java.IO.File(folder);
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case NotificationService:
                    return NotificationManager.Shared;
                case WifiService:
                    return Android.Net.Wifi.WifiManager.Shared;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Recorded for the host, which launches the activity (Activity.Launch) or hands it on.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Device.Record(Device.startedActivities, intent);
        }

        /// <summary>
        /// Recorded for the host; the service is created if it is not running and stays until it stops itself.
        /// </summary>
        public ComponentName StartService(Intent service)
        {
            Device.Record(Device.startedServices, service);
            Service.Start(service.Component);
            return service.Component;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000
    }

    /// <summary>
    /// What to start or do: an action with data, or an activity or service by class, with extras.
    /// </summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        public Intent()
        {
        }

        public Intent(string action)
        {
            this.Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            this.Action = action;
            this.Data = uri;
        }

        public Intent(Context packageContext, System.Type type)
        {
            this.Component = new ComponentName(packageContext, Java.Lang.Class.FromType(type));
        }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public string Package { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public ComponentName Component { get; private set; }
        public Bundle Extras { get; } = new Bundle();

        public string GetStringExtra(string name) => this.Extras.GetString(name);

        public Intent PutExtra(string name, string value)
        {
            this.Extras.Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            this.Extras.Put(name, value);
            return this;
        }

        public Intent SetType(string type)
        {
            this.Type = type;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            this.Data = data;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            this.Package = packageName;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            this.Flags |= flags;
            return this;
        }
    }

    /// <summary>
    /// An activity or service of the app, by class.
    /// </summary>
    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context pkg, Java.Lang.Class cls)
        {
            this.Class = cls;
        }

        public string ClassName => this.Class.Name;

        internal Java.Lang.Class Class { get; }
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            this.Which = which;
        }

        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x0080,
        ScreenSize = 0x0400
    }

    public enum LaunchMode
    {
        SingleTask = 2
    }

    /// <summary>
    /// Answers for the app's own package from its manifest.
    /// </summary>
    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            return this.GetPackageInfo(packageName, PackageInfoFlags.Of(flags));
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var manifest = Application.Manifest;
            if (packageName != manifest.Package)
            {
                throw new InvalidOperationException("Package not found: " + packageName);
            }
            return new PackageInfo { PackageName = manifest.Package, VersionName = manifest.VersionName };
        }

        public sealed class PackageInfoFlags
        {
            private PackageInfoFlags(long value)
            {
                this.Value = value;
            }

            public long Value { get; }

            public static PackageInfoFlags Of(long value) => new PackageInfoFlags(value);
        }
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }
}

namespace Android.Content.Res
{
    [Flags]
    public enum UiMode
    {
        NightNo = 0x10,
        NightYes = 0x20,
        NightMask = 0x30
    }

    public class Resources
    {
        public Configuration Configuration { get; } = new Configuration();
    }

    /// <summary>
    /// The device configuration; a host sets UiMode to switch the system between light and dark.
    /// </summary>
    public class Configuration
    {
        public UiMode UiMode { get; set; } = UiMode.NightNo;
    }
}
