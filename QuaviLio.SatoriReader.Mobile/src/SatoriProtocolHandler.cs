using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using QuaviLio.SatoriReader.Mobile.SimulatedApiControllers;

namespace QuaviLio.SatoriReader.Mobile
{
    /// <summary>
    /// Reads and makes the satori:// urls through which pages talk to the app:
    ///
    ///   satori://loaded                               the page has loaded
    ///   satori://nav/PAGE[/NAME/VALUE]...             go to a page with parameters
    ///   satori://api/VERB/PATH[#REQUEST[/BODY]]       a REST call to /api/PATH (PATH may hold a query);
    ///                                                 the answer goes back to the page as
    ///                                                 AjaxHelper.onSimulatedRestCallComplete(REQUEST, 200, JSON)
    ///   satori://dismiss-modal                        close the modal page
    ///   satori://audio/ACTION[?NAME=VALUE[&amp;...]]     a command for the native audio player
    ///
    /// Names, values and BODY are escaped as by Uri.EscapeDataString. Navigation urls hold no
    /// '&amp;', since pages write them into scripts, where html encoding would change it.
    /// </summary>
    public static class SatoriProtocolHandler
    {
        #region Constants

        /// <summary>
        /// No prefix below begins another, so at most one Is* check is true for a given url.
        /// </summary>
        private static readonly string NAVIGATION_PREFIX = "satori://nav/";
        private static readonly string PAGE_LOADED_URL = "satori://loaded";
        private static readonly string API_PREFIX = "satori://api/";
        private static readonly string DISMISS_MODAL_URL = "satori://dismiss-modal";
        private static readonly string AUDIO_PREFIX = "satori://audio/";

        /// <summary>
        /// The controller for each path under /api/, longest prefix first where two share a start.
        /// </summary>
        private static readonly List<Tuple<string, Func<ISimulatedApiController>>> CONTROLLERS_BY_PATH_PREFIX = new List<Tuple<string, Func<ISimulatedApiController>>>()
        {
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/accounts", () => new AccountsController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/adhoctesting", () => new AdHocTestingController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/articles", () => new ArticlesController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/audio-clips", () => new AudioClipsController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/urls/audio", () => new AudioUrlsController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/urls/images", () => new ImageUrlsController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/discussion-configuration", () => new DiscussionConfigurationController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/logs", () => new LogsController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/modal-web-content", () => new ModalWebContentController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/plans", () => new PlansController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/pollable-status", () => new PollableStatusController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/preferences", () => new PreferencesController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/sessions", () => new SessionsController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/status", () => new StatusController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/studylist", () => new StudylistController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/subscriptions", () => new SubscriptionsController()),
            Tuple.Create<string, Func<ISimulatedApiController>>("/api/system-theme", () => new SystemThemeController()),
        };

        #endregion

        #region Url Kinds

        public static bool IsNavigationCall(string url)
        {
            return StartsWith(url, NAVIGATION_PREFIX);
        }

        public static bool IsPageLoadedCallback(string url)
        {
            // This is a prefix test, so a url that continues past "loaded" also counts.
            return StartsWith(url, PAGE_LOADED_URL);
        }

        public static bool IsSimulatedRestCall(string url)
        {
            return StartsWith(url, API_PREFIX);
        }

        public static bool IsDismissModalDirective(string url)
        {
            return StartsWith(url, DISMISS_MODAL_URL);
        }

        public static bool IsAudioCall(string url)
        {
            return StartsWith(url, AUDIO_PREFIX);
        }

        #endregion

        #region Navigation

        public static string GenerateSatoriProtocolNavigationUrl(PageIdentifier page, Dictionary<string, string> parameters)
        {
            // The page name is written in lower case, so it must parse back from lower case in
            // ContentManager.ParsePageIdentifier.
            var url = NAVIGATION_PREFIX + page.ToString().ToLowerInvariant();
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    // EscapeDataString turns '/' into %2F and '&' into %26, so a value cannot
                    // break the segment split. A null value is sent as an empty string. Example:
                    // {"q": "a/b"} appends "/q/a%2Fb".
                    url += "/" + Uri.EscapeDataString(parameter.Key) + "/" + Uri.EscapeDataString(parameter.Value ?? "");
                }
            }

            return url;
        }

        public static PageReference GetNavigationPageReference(string url)
        {
            // The caller must first check IsNavigationCall, because a url shorter than the prefix
            // makes Substring throw.
            var segments = url.Substring(NAVIGATION_PREFIX.Length).Split('/');
            var parameters = new Dictionary<string, string>();
            // Segments after the page are read as name/value pairs. A trailing name with no value
            // is dropped: "foo/a/1/b" gives {a: "1"}. A repeated name keeps its last value.
            for (int i = 1; i + 1 < segments.Length; i += 2)
            {
                parameters[Uri.UnescapeDataString(segments[i])] = Uri.UnescapeDataString(segments[i + 1]);
            }

            return new PageReference(ContentManager.ParsePageIdentifier(segments[0]), parameters);
        }

        #endregion

        #region Audio

        public static AudioCommand GetAudioCommand(string url)
        {
            // The url is split only at the first '?', so the query may hold further '?'
            // characters.
            var actionAndQuery = url.Substring(AUDIO_PREFIX.Length).Split(new[] { '?' }, 2);
            var parameters = new Dictionary<string, string>();
            if (actionAndQuery.Length > 1)
            {
                // Empty pairs, as from "&&" or a trailing '&', are skipped.
                foreach (var pair in actionAndQuery[1].Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var nameAndValue = pair.Split(new[] { '=' }, 2);
                    // The pair is split at its first '=' only, so a value may contain '='. A name
                    // with no '=' gets an empty value. Example: "play?start=10&x" gives {start:
                    // "10", x: ""}.
                    parameters[Uri.UnescapeDataString(nameAndValue[0])] = nameAndValue.Length > 1 ? Uri.UnescapeDataString(nameAndValue[1]) : "";
                }
            }

            // Only the action is lower-cased; parameter names keep their case.
            return new AudioCommand(actionAndQuery[0].ToLowerInvariant(), parameters);
        }

        #endregion

        #region Simulated REST Calls

        /// <summary>
        /// Runs the call on the controller for its path and returns the script that hands the
        /// result, as camel-case JSON, to the page's ajax helper. A path no controller serves, or
        /// a controller that throws, gives a failed result.
        /// </summary>
        public static async Task<string> HandleRestApiCallAsync(string url)
        {
            // The url is split at the first '#', so a '#' inside the path or query would start the
            // fragment early.
            var pathAndFragment = url.Substring(API_PREFIX.Length).Split(new[] { '#' }, 2);
            var verbAndPath = pathAndFragment[0].Split(new[] { '/' }, 2);
            var verb = verbAndPath[0];
            // With no '/' after the verb, the path is plain "/api/". That matches no route and
            // ends in an "Unexpected path" result.
            var path = "/api/" + (verbAndPath.Length > 1 ? verbAndPath[1] : "");

            string requestID = null;
            string body = null;
            if (pathAndFragment.Length > 1)
            {
                // The body is unescaped, but the request ID is used exactly as written.
                var requestAndBody = pathAndFragment[1].Split(new[] { '/' }, 2);
                requestID = requestAndBody[0];
                body = requestAndBody.Length > 1 ? Uri.UnescapeDataString(requestAndBody[1]) : null;
            }

            WebApiResult result;
            // Routes are matched by prefix, ignoring case, so "/api/status/x" and "/api/statusx"
            // both go to the status controller.
            var route = CONTROLLERS_BY_PATH_PREFIX.FirstOrDefault(r => path.StartsWith(r.Item1, StringComparison.OrdinalIgnoreCase));
            if (route == null)
            {
                result = new WebApiResult() { Success = false, Message = "Unexpected path: " + path };
            }
            else
            {
                try
                {
                    // The factory makes a new controller for every call. The verb is passed in the
                    // case the page used, and the path still holds its query. Because the call is
                    // awaited inside the try, faults raised asynchronously are caught too.
                    result = await route.Item2().ProcessAsync(verb, path, body);
                }
                catch (Exception ex)
                {
                    result = new WebApiResult() { Success = false, Message = ex.Message };
                }
            }

            // The result is serialized here, and that text is serialized again as a JSON string on
            // the next line. The page therefore receives a string that it must parse itself.
            var responseText = JsonConvert.SerializeObject(result, SerializationUtilities.GetGlobalJsonSettings(false));
            // The status is always 200, even for failures; success travels in the result. A null
            // request ID is written as null.
            var arguments = string.Join(", ", JsonConvert.SerializeObject(requestID), "200", JsonConvert.SerializeObject(responseText));
            // The script's catch swallows any error thrown by the page handler, including the one
            // raised when AjaxHelper is undefined.
            return $"try {{ AjaxHelper.onSimulatedRestCallComplete({arguments}); }} catch (e) {{ }}";
        }

        #endregion

        #region Private Methods

        private static bool StartsWith(string url, string prefix)
        {
            return url != null && url.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
