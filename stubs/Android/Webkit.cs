// Stand-in for the Android platform: the Android.Webkit types the app calls. The WebView runs no
// script and draws nothing: it keeps what it was given (html or url, client, JavaScript interfaces,
// scripts to run) for the host, which taps links and makes page script calls through it.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Webkit
{
    public class WebView : View
    {
        #region Fields

        private readonly List<string> evaluatedScripts = new List<string>();
        private readonly Dictionary<string, Java.Lang.Object> javascriptInterfaces = new Dictionary<string, Java.Lang.Object>();

        #endregion

        #region Constructors

        public WebView(Context context) : base(context)
        {
        }

        #endregion

        #region Public Properties

        public WebSettings Settings { get; } = new WebSettings();

        public WebViewClient WebViewClient { get; private set; }

        /// <summary>
        /// The url loaded, or the base url of the html loaded.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// The html loaded with LoadDataWithBaseURL; null after LoadUrl.
        /// </summary>
        public string Html { get; private set; }

        /// <summary>
        /// Every script the view was asked to run, in order.
        /// </summary>
        public IReadOnlyList<string> EvaluatedScripts
        {
            get
            {
                lock (this.evaluatedScripts)
                {
                    return this.evaluatedScripts.ToArray();
                }
            }
        }

        public IReadOnlyDictionary<string, Java.Lang.Object> JavascriptInterfaces
        {
            get
            {
                lock (this.javascriptInterfaces)
                {
                    return new Dictionary<string, Java.Lang.Object>(this.javascriptInterfaces);
                }
            }
        }

        #endregion

        #region Public Methods

        public void SetWebViewClient(WebViewClient client)
        {
            this.WebViewClient = client;
        }

        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName)
        {
            lock (this.javascriptInterfaces)
            {
                this.javascriptInterfaces[interfaceName] = obj;
            }
        }

        public void LoadUrl(string url)
        {
            this.Url = url;
            this.Html = null;
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            this.Url = baseUrl;
            this.Html = data;
        }

        /// <summary>
        /// Recorded; with no script engine there is no result, so the callback gets null.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            lock (this.evaluatedScripts)
            {
                this.evaluatedScripts.Add(script);
            }
            if (resultCallback != null)
            {
                Looper.MainLooper.Post(() => resultCallback.OnReceiveValue(null));
            }
        }

        #endregion

        #region Host

        /// <summary>
        /// Host: a link tapped in the page. On the UI thread the client may take it over; otherwise
        /// the view loads the url. Returns whether the client took it.
        /// </summary>
        public bool TapLink(string url)
        {
            var handled = false;
            Looper.MainLooper.Send(() =>
            {
                handled = this.WebViewClient != null && this.WebViewClient.ShouldOverrideUrlLoading(this, new WebResourceRequest(Android.Net.Uri.Parse(url)));
                if (!handled)
                {
                    this.LoadUrl(url);
                }
            });
            return handled;
        }

        /// <summary>
        /// Host: page script calling a method of a JavaScript interface. It runs on the caller's
        /// thread, as on a device it runs on the page's bridge thread, not the UI thread; only methods
        /// marked [JavascriptInterface] can be called.
        /// </summary>
        public object CallJavascriptInterface(string interfaceName, string methodName, params object[] args)
        {
            var target = this.JavascriptInterfaces[interfaceName];
            var method = target.GetType().GetMethod(methodName);
            if (method == null || method.GetCustomAttribute<JavascriptInterfaceAttribute>() == null)
            {
                throw new MissingMethodException(interfaceName, methodName);
            }
            return method.Invoke(target, args);
        }

        #endregion

        #region Inner Classes

        private sealed class WebResourceRequest : IWebResourceRequest
        {
            public WebResourceRequest(Android.Net.Uri url)
            {
                this.Url = url;
            }

            public Android.Net.Uri Url { get; }
        }

        #endregion
    }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
        public bool AllowFileAccess { get; set; }
    }

    /// <summary>
    /// Decides what happens to a url the page navigates to: true means the app took it over.
    /// </summary>
    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            return this.ShouldOverrideUrlLoading(view, request.Url.ToString());
        }

        [Obsolete("Use ShouldOverrideUrlLoading(WebView, IWebResourceRequest).")]
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            return false;
        }
    }

    public interface IWebResourceRequest
    {
        Android.Net.Uri Url { get; }
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    /// <summary>
    /// Marks a method that page script may call on a JavaScript interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    /// <summary>
    /// The cookies of every WebView in the app.
    /// </summary>
    public class CookieManager : Java.Lang.Object
    {
        private bool acceptCookie = true;

        private CookieManager()
        {
        }

        public static CookieManager Instance { get; } = new CookieManager();

        public void SetAcceptCookie(bool accept)
        {
            this.acceptCookie = accept;
        }

        public bool AcceptCookie() => this.acceptCookie;
    }
}
