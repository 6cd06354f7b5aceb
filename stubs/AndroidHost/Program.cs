// The example that plays the device: it starts the app's launcher activity on the Android stand-in,
// tells each page "loaded" as the page's script would, and reads commands on stdin, one a line
// (see HELP), printing after each what the device shows. It does the device's part and no more.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Webkit;
using QuaviLio.SatoriReader.Mobile;
using SatoriReaderMobile.Droid;

namespace QuaviLio.SatoriReader.AndroidHost
{
    public class Program
    {
        // Where Android's external files folder (the app's files) lives unless --files names another.
        private static readonly string DEFAULT_FILES_FOLDER = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".satori-reader-host");

        public static void Main(string[] args)
        {
            // --files FOLDER names the app's files; --open URI starts the app from a deep link, as a
            // link tapped on the device while the app is not running does.
            var options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i]] = args[i + 1];
            }
            var files = options.GetValueOrDefault("--files", DEFAULT_FILES_FOLDER);
            Environment.SetEnvironmentVariable("ANDROID_EXTERNAL_STORAGE", Path.GetFullPath(files));

            // The app's own console lines (its log) go to stderr; stdout shows what the device shows.
            var output = Console.Out;
            Console.SetOut(Console.Error);
            new DeviceHost(output).Run(Console.In, options.GetValueOrDefault("--open"));
        }
    }

    /// <summary>
    /// The device: the app's activities from launch to finish, and what they show.
    /// </summary>
    public class DeviceHost
    {
        #region Constants

        public static readonly string HELP = string.Join(Environment.NewLine,
            "commands:",
            "  tap URL                  a link tapped in the page",
            "  js URL                   page script calls the JavaScript interface with a satori:// url",
            "  api VERB PATH [JSON]     page script's ajax call, e.g. api post /api/sessions {\"username\":\"a@b.c\",\"password\":\"x\"}",
            "  back                     the back button",
            "  button TEXT              press a button of the dialog showing",
            "  open URI                 a deep link arriving as an intent",
            "  notification ACTION      tap an action (or, with none, the body) of the notification showing",
            "  wait MS                  let time pass",
            "  html                     print the html of the page showing",
            "  quit");

        private static readonly string JAVASCRIPT_INTERFACE = "SatoriReaderJavaScriptInterface";
        private static readonly string PAGE_LOADED_URL = "satori://loaded";
        private static readonly TimeSpan IDLE_TIMEOUT = TimeSpan.FromSeconds(60);
        // Work the app runs on the thread pool (a tapped link's page) shows only when it posts back.
        private static readonly TimeSpan CHANGE_TIMEOUT = TimeSpan.FromSeconds(15);
        // The app drops a navigation begun within 500 ms of the last; a person is never that quick.
        private static readonly int QUIET_MILLISECONDS = 600;
        // How long the host waits for quiet (or, while the app works, for a moment's idle) before it
        // looks again; an app that keeps posting (a playing player's position updates) is shown then.
        private static readonly TimeSpan SETTLE_TIMEOUT = TimeSpan.FromSeconds(1);
        private static readonly Type LAUNCHER = typeof(BrowserActivity).Assembly.GetTypes()
            .Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        #endregion

        #region Fields

        private readonly TextWriter output;
        private readonly List<Screen> screens = new List<Screen>();
        private int startedActivities;
        private int shownDialogs;
        private int requestID;
        private string notifications = "";

        #endregion

        public DeviceHost(TextWriter output)
        {
            this.output = output;
        }

        #region Command Loop

        /// <summary>
        /// Launches the app and runs the commands until quit, the end of input or the app's last activity
        /// finishing with no notification left showing (tapping one starts the app again).
        /// </summary>
        public void Run(TextReader input, string openUri = null)
        {
            this.startedActivities = Device.StartedActivities.Count;
            this.shownDialogs = Device.ShownDialogs.Count;
            this.Do(() =>
            {
                var launch = new Intent(Application.Context, LAUNCHER);
                this.Start(openUri == null ? launch : launch.SetData(Android.Net.Uri.Parse(openUri)));
                return true;
            });

            string line;
            while ((this.screens.Count > 0 || Device.Notifications.Count > 0) && (line = input.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                var argument = words.Length > 1 ? words[1].Trim() : "";
                if (words[0] == "quit")
                {
                    break;
                }
                this.Do(() => this.Execute(words[0], argument));
            }

            foreach (var screen in this.screens.AsEnumerable().Reverse().ToArray())
            {
                this.Close(screen);
            }
        }

        /// <summary>
        /// Runs one command; returns whether the device should show something for it.
        /// </summary>
        private bool Execute(string command, string argument)
        {
            var webView = this.screens.LastOrDefault()?.WebView;
            switch (command)
            {
                case "tap":
                    webView.TapLink(argument);
                    return true;
                case "js":
                    webView.CallJavascriptInterface(JAVASCRIPT_INTERFACE, "HandleSatoriProtocolCall", argument);
                    return argument != PAGE_LOADED_URL;
                case "api":
                    var parts = argument.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                    var path = parts[1].StartsWith("/api/") ? parts[1].Substring("/api/".Length) : parts[1].TrimStart('/');
                    var body = parts.Length > 2 ? "/" + Uri.EscapeDataString(parts[2]) : "";
                    var url = $"satori://api/{parts[0].ToLowerInvariant()}/{path}#{++this.requestID}{body}";
                    webView.CallJavascriptInterface(JAVASCRIPT_INTERFACE, "HandleSatoriProtocolCall", url);
                    return true;
                case "back":
                    this.screens.Last().Activity.PerformBackPressed();
                    return false;
                case "button":
                    var dialog = Device.ShownDialogs.Last(d => d.IsShowing);
                    dialog.PressButton(dialog.Buttons.First(b => string.Equals(b.Value, argument, StringComparison.OrdinalIgnoreCase)).Key);
                    return false;
                case "open":
                    Application.Context.StartActivity(new Intent(Application.Context, LAUNCHER).SetData(Android.Net.Uri.Parse(argument)));
                    return true;
                case "notification":
                    var notification = Device.Notifications.Values.Last();
                    var pressed = argument == "" ? notification.ContentIntent : notification.Actions.First(a => string.Equals(a.Title, argument, StringComparison.OrdinalIgnoreCase)).ActionIntent;
                    pressed.Send();
                    return true;
                case "wait":
                    Thread.Sleep(int.Parse(argument));
                    return false;
                case "html":
                    this.output.WriteLine(webView.Html ?? webView.Url);
                    return false;
                default:
                    this.output.WriteLine(HELP);
                    return false;
            }
        }

        /// <summary>
        /// Runs the action, waits until the UI thread is idle (and, if the action says something should
        /// show, until it does) and prints what changed; an error the app or the command raised is printed.
        /// </summary>
        private void Do(Func<bool> action)
        {
            try
            {
                var expectChange = action();
                var deadline = DateTime.UtcNow + CHANGE_TIMEOUT;
                while (true)
                {
                    // While the app works it is waited for; an app that only keeps posting (a playing
                    // player) is idle now and then but never quiet, so what it showed is printed and
                    // the next command read.
                    bool quiet;
                    var idleDeadline = DateTime.UtcNow + IDLE_TIMEOUT;
                    do
                    {
                        quiet = Looper.MainLooper.WaitUntilIdle(SETTLE_TIMEOUT, QUIET_MILLISECONDS);
                    }
                    while (!quiet && !Looper.MainLooper.WaitUntilIdle(SETTLE_TIMEOUT, 0) && DateTime.UtcNow < idleDeadline);
                    if (this.Report())
                    {
                        expectChange = false;
                        if (!quiet)
                        {
                            break;
                        }
                    }
                    else if (!expectChange || DateTime.UtcNow > deadline)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                var errors = ex is AggregateException aggregate ? aggregate.Flatten().InnerExceptions : (IEnumerable<Exception>)new[] { ex };
                foreach (var error in errors)
                {
                    this.output.WriteLine("error: " + (error.InnerException ?? error).Message);
                }
            }
        }

        #endregion

        #region What The Device Shows

        /// <summary>
        /// Prints what the device shows that is new, starts the activities the app asked for, closes
        /// the finished ones and tells each newly loaded page it has loaded. Returns whether anything changed.
        /// </summary>
        private bool Report()
        {
            var changed = false;
            var started = Device.StartedActivities;
            for (; this.startedActivities < started.Count; this.startedActivities++)
            {
                this.Start(started[this.startedActivities]);
                changed = true;
            }

            foreach (var screen in this.screens.Where(s => s.Activity.IsFinishing).ToArray())
            {
                this.Close(screen);
                changed = true;
            }

            foreach (var screen in this.screens.ToArray())
            {
                var webView = screen.WebView;
                if (!ReferenceEquals(webView.Html, screen.Html) || webView.Url != screen.Url)
                {
                    (screen.Html, screen.Url) = (webView.Html, webView.Url);
                    if (webView.Html == null)
                    {
                        this.output.WriteLine($"page: {webView.Url}");
                    }
                    else
                    {
                        // The app's own pages say they have loaded; a web page from elsewhere does not.
                        this.output.WriteLine($"page: {FirstHeading(webView.Html)} ({webView.Html.Length} chars)");
                        webView.CallJavascriptInterface(JAVASCRIPT_INTERFACE, "HandleSatoriProtocolCall", PAGE_LOADED_URL);
                    }
                    changed = true;
                }
                var scripts = webView.EvaluatedScripts;
                for (; screen.Scripts < scripts.Count; screen.Scripts++)
                {
                    this.output.WriteLine("script: " + scripts[screen.Scripts]);
                    changed = true;
                }
            }

            var dialogs = Device.ShownDialogs;
            for (; this.shownDialogs < dialogs.Count; this.shownDialogs++)
            {
                var dialog = dialogs[this.shownDialogs];
                this.output.WriteLine($"dialog: {dialog.Title} {dialog.Message} " + string.Join(" ", dialog.Buttons.Values.Select(b => $"[{b}]")));
                changed = true;
            }

            var showing = string.Join(Environment.NewLine, Device.Notifications.Select(n => $"notification {n.Key}: {n.Value.ContentTitle} / {n.Value.ContentText} "
                + string.Join(" ", (n.Value.Actions ?? new AndroidX.Core.App.NotificationCompat.Action[0]).Select(a => $"[{a.Title}]"))));
            if (showing != this.notifications)
            {
                this.notifications = showing;
                this.output.WriteLine(showing == "" ? "notifications: none" : showing);
                changed = true;
            }
            return changed;
        }

        /// <summary>
        /// An intent the app (or the user) sent: an activity of the app is started, or handed the
        /// intent if it runs as the single instance; any other intent leaves the app and is printed.
        /// </summary>
        private void Start(Intent intent)
        {
            var type = intent.Component == null ? null : LAUNCHER.Assembly.GetType(intent.Component.ClassName);
            if (type == null)
            {
                this.output.WriteLine(Line("intent:", intent.Action, intent.Data?.ToString(), intent.Type, intent.GetStringExtra(Intent.ExtraSubject)));
                return;
            }

            this.output.WriteLine(Line("activity:", type.Name, intent.Data?.ToString(), intent.GetStringExtra(BrowserActivity.INTENT_SATORI_PROTOCOL_URL)));
            var running = this.screens.FirstOrDefault(s => s.Activity.GetType() == type);
            if (running != null && type.GetCustomAttribute<ActivityAttribute>().LaunchMode == Android.Content.PM.LaunchMode.SingleTask)
            {
                running.Activity.PerformNewIntent(intent);
                return;
            }
            this.screens.LastOrDefault()?.Activity.PerformPause();
            var activity = Activity.Launch(intent);
            this.screens.Add(new Screen { Activity = activity, WebView = activity.FindViewById<WebView>(Resource.Id.web_view) });
        }

        private void Close(Screen screen)
        {
            var wasShowing = screen == this.screens.Last();
            if (wasShowing)
            {
                screen.Activity.PerformPause();
            }
            screen.Activity.PerformStop();
            screen.Activity.PerformDestroy();
            this.screens.Remove(screen);
            this.output.WriteLine($"closed: {screen.Activity.GetType().Name}");
            if (wasShowing && this.screens.Count > 0)
            {
                this.screens.Last().Activity.PerformResume();
            }
        }

        private static string Line(params string[] parts)
        {
            return string.Join(" ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        /// <summary>
        /// The text of the page's first heading as the reader sees it, else the first text of its body.
        /// </summary>
        private static string FirstHeading(string html)
        {
            var body = Regex.Replace(html.Substring(Math.Max(0, html.IndexOf("<body"))), @"<(script|style)\b.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var heading = Regex.Match(body, @"<h[1-6][^>]*>(.*?)</h[1-6]>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var texts = Regex.Split(heading.Success ? heading.Groups[1].Value : body, "<[^>]*>")
                .Select(t => Regex.Replace(WebUtility.HtmlDecode(t), @"\s+", " ").Trim()).Where(t => t != "");
            return heading.Success ? string.Join(" ", texts) : texts.FirstOrDefault() ?? "(empty page)";
        }

        #endregion

        #region Inner Classes

        private sealed class Screen
        {
            public Activity Activity;
            public WebView WebView;
            public string Html;
            public string Url;
            public int Scripts;
        }

        #endregion
    }
}
