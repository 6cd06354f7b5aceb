// Stand-in for the Android platform: the Android.Net types the app calls (Uri, Wi-Fi locks).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Net
{
    /// <summary>
    /// A parsed uri, read as Android reads it: scheme, then for "scheme://authority/path?query#fragment"
    /// forms the decoded path, path segments, query and query parameters. ToString gives the text as parsed.
    /// </summary>
    public sealed class Uri
    {
        #region Fields

        private readonly string text;
        private readonly string rawPath;
        private readonly string rawQuery;

        #endregion

        #region Constructors

        private Uri(string text)
        {
            this.text = text;

            var rest = text;
            var hash = rest.IndexOf('#');
            if (hash >= 0)
            {
                rest = rest.Substring(0, hash);
            }

            var colon = rest.IndexOf(':');
            if (colon > 0 && rest.IndexOfAny(new[] { '/', '?' }, 0, colon) < 0)
            {
                this.Scheme = rest.Substring(0, colon);
                rest = rest.Substring(colon + 1);
                if (!rest.StartsWith("/"))
                {
                    // An opaque uri such as mailto:someone@host has no path or query.
                    return;
                }
            }

            var question = rest.IndexOf('?');
            if (question >= 0)
            {
                this.rawQuery = rest.Substring(question + 1);
                rest = rest.Substring(0, question);
            }
            if (rest.StartsWith("//"))
            {
                var slash = rest.IndexOf('/', 2);
                rest = slash < 0 ? "" : rest.Substring(slash);
            }
            this.rawPath = rest;
        }

        #endregion

        #region Public Members

        public string Scheme { get; }

        public string Path => this.rawPath == null ? null : Decode(this.rawPath, false);

        public string Query => this.rawQuery == null ? null : Decode(this.rawQuery, false);

        public IList<string> PathSegments => (this.rawPath ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).Select(segment => Decode(segment, false)).ToList();

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        /// <summary>
        /// The decoded value of the first query parameter with this name ('+' reads as a space), or null.
        /// </summary>
        public string GetQueryParameter(string key)
        {
            foreach (var pair in (this.rawQuery ?? "").Split('&'))
            {
                var equals = pair.IndexOf('=');
                var name = equals < 0 ? pair : pair.Substring(0, equals);
                if (Decode(name, true) == key)
                {
                    return equals < 0 ? "" : Decode(pair.Substring(equals + 1), true);
                }
            }
            return null;
        }

        public override string ToString() => this.text;

        #endregion

        #region Private Methods

        private static string Decode(string value, bool plusAsSpace)
        {
            return System.Uri.UnescapeDataString(plusAsSpace ? value.Replace('+', ' ') : value);
        }

        #endregion
    }

    public enum WifiMode
    {
        Full = 1
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        internal static readonly WifiManager Shared = new WifiManager();

        private WifiManager()
        {
        }

        public WifiLock CreateWifiLock(WifiMode lockType, string tag) => new WifiLock();

        /// <summary>
        /// Keeps Wi-Fi up while held; counted, so each Acquire needs its own Release.
        /// </summary>
        public class WifiLock : Java.Lang.Object
        {
            private int count;

            internal WifiLock()
            {
            }

            public bool IsHeld
            {
                get
                {
                    lock (this)
                    {
                        return this.count > 0;
                    }
                }
            }

            public void Acquire()
            {
                lock (this)
                {
                    this.count++;
                }
            }

            public void Release()
            {
                lock (this)
                {
                    if (this.count == 0)
                    {
                        throw new InvalidOperationException("WifiLock under-locked");
                    }
                    this.count--;
                }
            }
        }
    }
}
