// Stand-in for the Android platform: views as plain objects (Android.Views, Android.Widget,
// Android.Graphics) and the inflation of the app's layout files. Nothing is measured or drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum FeedbackConstants
    {
        KeyboardTap = 3
    }

    /// <summary>
    /// A view: its id, visibility, transform and scroll offsets. It is never laid out, so its size is 0.
    /// </summary>
    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        private int scrollX;
        private int scrollY;

        public View(Context context)
        {
            this.Context = context;
        }

        public Context Context { get; }
        public int Id { get; set; } = NoId;
        public ViewStates Visibility { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float ScaleX { get; set; } = 1;
        public float ScaleY { get; set; } = 1;
        public float Alpha { get; set; } = 1;
        public int Width { get; }
        public int Height { get; }
        public bool DrawingCacheEnabled { get; set; }

        // Nothing is drawn, so there is no drawing cache.
        public Bitmap DrawingCache => null;

        public ViewGroup Parent { get; internal set; }

        /// <summary>
        /// Setting the offset (e.g. the host scrolling the page) raises ScrollChange when it changes.
        /// </summary>
        public int ScrollX
        {
            get => this.scrollX;
            set => this.ScrollTo(value, this.scrollY);
        }

        public int ScrollY
        {
            get => this.scrollY;
            set => this.ScrollTo(this.scrollX, value);
        }

        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        public void Draw(Canvas canvas)
        {
        }

        // There is no vibrator to perform it.
        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => false;

        public void BringToFront()
        {
            this.Parent?.MoveToFront(this);
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        internal virtual View FindViewTraversal(int id) => this.Id == id ? this : null;

        private void ScrollTo(int x, int y)
        {
            var oldX = this.scrollX;
            var oldY = this.scrollY;
            if (oldX == x && oldY == y)
            {
                return;
            }
            this.scrollX = x;
            this.scrollY = y;
            this.ScrollChange?.Invoke(this, new ScrollChangeEventArgs(x, y, oldX, oldY));
        }

        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(int scrollX, int scrollY, int oldScrollX, int oldScrollY)
            {
                this.ScrollX = scrollX;
                this.ScrollY = scrollY;
                this.OldScrollX = oldScrollX;
                this.OldScrollY = oldScrollY;
            }

            public int ScrollX { get; }
            public int ScrollY { get; }
            public int OldScrollX { get; }
            public int OldScrollY { get; }
        }
    }

    /// <summary>
    /// A view holding child views, the last one on top.
    /// </summary>
    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public IReadOnlyList<View> Children => this.children;

        public void AddView(View child)
        {
            this.children.Add(child);
            child.Parent = this;
        }

        internal void MoveToFront(View child)
        {
            this.children.Remove(child);
            this.children.Add(child);
        }

        internal override View FindViewTraversal(int id)
        {
            return base.FindViewTraversal(id) ?? this.children.Select(child => child.FindViewTraversal(id)).FirstOrDefault(found => found != null);
        }
    }

    /// <summary>
    /// A view animation: the view takes the end values and the end action runs on the UI thread once
    /// the duration has passed.
    /// </summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View view;
        private long duration = 300;
        private float? alpha;
        private Java.Lang.Runnable endAction;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
        }

        public ViewPropertyAnimator SetDuration(long duration)
        {
            this.duration = duration;
            return this;
        }

        public ViewPropertyAnimator Alpha(float value)
        {
            this.alpha = value;
            return this;
        }

        public ViewPropertyAnimator WithEndAction(Java.Lang.Runnable runnable)
        {
            this.endAction = runnable;
            return this;
        }

        public void Start()
        {
            var alpha = this.alpha;
            var endAction = this.endAction;
            Looper.MainLooper.Post(() =>
            {
                if (alpha != null)
                {
                    this.view.Alpha = alpha.Value;
                }
                endAction?.Run();
            }, this.duration);
        }
    }

    /// <summary>
    /// Builds the views of a layout file of the app: the id's name is read from the app's
    /// Resource.Layout class, the file is Resources/layout/&lt;name&gt;.xml in the app folder
    /// (Application), each element becomes the view class of that name, and android:id names a field
    /// of the app's Resource.Id class.
    /// </summary>
    internal static class LayoutInflater
    {
        private static readonly XNamespace ANDROID = "http://schemas.android.com/apk/res/android";

        public static View Inflate(Context context, int layoutResId)
        {
            var resource = context.GetType().Assembly.GetTypes().First(type => type.Name == "Resource" && !type.IsNested);
            var name = ConstantName(resource.GetNestedType("Layout"), layoutResId)
                ?? throw new InvalidOperationException("No layout has the id " + layoutResId);
            var path = System.IO.Path.Combine(Application.AppDirectory, "Resources", "layout", name + ".xml");
            return Build(context, XDocument.Load(path).Root, resource.GetNestedType("Id"));
        }

        private static View Build(Context context, XElement element, Type ids)
        {
            var typeName = element.Name.LocalName.Split('.').Last();
            var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName && typeof(View).IsAssignableFrom(t))
                ?? throw new InvalidOperationException("No view class named " + element.Name.LocalName);
            var view = (View)Activator.CreateInstance(type, context);

            var id = (string)element.Attribute(ANDROID + "id");
            if (id != null)
            {
                var field = ids?.GetField(id.Substring(id.IndexOf('/') + 1), BindingFlags.Public | BindingFlags.Static);
                view.Id = field != null ? (int)field.GetValue(null) : View.NoId;
            }
            switch ((string)element.Attribute(ANDROID + "visibility"))
            {
                case "invisible":
                    view.Visibility = ViewStates.Invisible;
                    break;
                case "gone":
                    view.Visibility = ViewStates.Gone;
                    break;
            }

            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).AddView(Build(context, child, ids));
            }
            return view;
        }

        private static string ConstantName(Type holder, int value)
        {
            return holder?.GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(field => field.IsLiteral && (int)field.GetRawConstantValue() == value)?.Name;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Bitmap ImageBitmap { get; private set; }

        public void SetImageBitmap(Bitmap bm)
        {
            this.ImageBitmap = bm;
        }
    }
}

namespace Android.Graphics
{
    /// <summary>
    /// An image; its pixels are not kept.
    /// </summary>
    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap()
        {
        }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap();

        public static Bitmap CreateBitmap(Bitmap src) => new Bitmap();

        public sealed class Config : Java.Lang.Object
        {
            private Config()
            {
            }

            public static Config Argb8888 { get; } = new Config();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// The image in the file, or null when there is no such file.
        /// </summary>
        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? new Bitmap() : null;
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
        }

        public void Translate(float dx, float dy)
        {
        }
    }

    public readonly struct Color
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));

        public static explicit operator int(Color color) => color.argb;
    }
}
