/*
 * Static helpers for Android thread checks: a property tells whether the caller runs on the main
 * looper's thread, and a reporting method prints that result to the console.
 */
using System;
using Android.Runtime;
using Android.OS;
using Android.Content;
using Android.Renderscripts;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Webkit;
using Android.App;
using Android.Net;
using Android.Graphics;
using System.Threading;

namespace SatoriReaderMobile.Droid
{
    /// <summary>
    /// Android: Thread reporter.
    /// works around some thread utility methods
    /// that are platform-specific
    /// </summary>
    public static class ThreadReporter
    {
        public static void ReportIsMainThread ()
        {
            Console.WriteLine ("Current thread is main/UI thread: {0}", IsMainThread);
        }

        public static void DebugBreakIfNotMainThread (string caller)
        {
        }

        // utility methods..
        public static bool IsMainThread {
            get {
                // True only when the current Java thread is the one that owns the main looper,
                // which is the UI thread.
                return Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread ();
            }
        }
    }
}
