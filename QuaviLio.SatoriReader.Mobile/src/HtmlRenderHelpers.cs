using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using Newtonsoft.Json;

namespace QuaviLio.SatoriReader.Mobile
{
    public static class HtmlRenderHelpers
    {
        private static bool isInitialized = false;
        private static string ARTICLE_IMAGES_DIRECTORY_PATH;
        private static string AUDIO_DIRECTORY_PATH;
        private static string PROMOTIONS_DIRECTORY_PATH;
        private static Regex italicsRegex = new Regex("[_]([^_]*)[_]");
        private static Regex boldRegex    = new Regex("[*]([^*]*)[*]");
        private static Regex newLineRegex = new Regex("\\r?\\n");
        private static Regex linkRegex    = new Regex(@"\[([^\]]+)\]\(([^)]+)\)");
        private static Regex urlSchemeRegex = new Regex(@"^([a-zA-Z][a-zA-Z0-9+.\-]*):");
        private static Regex urlIgnoredCharactersRegex = new Regex(@"[\x00-\x20]");

        public static async Task InitializeAsync(SatoriReaderEngine engine, bool force)
        {
            // Having slightly different paths on each platform that point to the same file can
            // confuse WebView implementations.  Best to pick one version of each path and not deviate:

            if (isInitialized && !force)
                return;

            ARTICLE_IMAGES_DIRECTORY_PATH = await engine.FileManager.GetDirectoryPathAsync(QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants.Directories.IMAGES_DIRECTORY_NAME);
            AUDIO_DIRECTORY_PATH = await engine.FileManager.GetDirectoryPathAsync(QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants.Directories.AUDIO_DIRECTORY_NAME);
            PROMOTIONS_DIRECTORY_PATH = await engine.FileManager.GetDirectoryPathAsync(QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants.Directories.PROMOTION_WEB_RESOURCES_DIRECTORY_NAME);

            isInitialized = true;
        }

        public static string GetFullExternalImagePath(string filename)
        {
            if (filename == null) filename = "";
            return Path.Combine(ARTICLE_IMAGES_DIRECTORY_PATH, filename);
        }

        public static string GetFullExternalAudioPath(string filename)
        {
            return Path.Combine(AUDIO_DIRECTORY_PATH, filename);
        }

        public static string GetFullPromotionWebResourceLocalPath(string webResourceUrl)
        {
            var fileName = MobilePromotionUtilities.TransformWebResourceNameToMobileFileName(webResourceUrl);
            return Path.Combine(PROMOTIONS_DIRECTORY_PATH, fileName);
        }

        public static string GenerateNavigationUrl(PageIdentifier page, params string[] parameters)
        {
            if (parameters == null || parameters.Length == 0 || parameters.Length % 2 != 0)
                return SatoriProtocolHandler.GenerateSatoriProtocolNavigationUrl(page, null);
            else
            {
                var dict = new System.Collections.Generic.Dictionary<string,string>();

                for (int i = 0; i < parameters.Length; i += 2)
                {
                    var name  = parameters[i];
                    var value = parameters[i + 1];
                    dict.Add(name, value);
                }

                return SatoriProtocolHandler.GenerateSatoriProtocolNavigationUrl(page, dict);
            }
        }

        public static string GenerateNavigationUrl(PageIdentifier page, System.Collections.Generic.Dictionary<string,string> parameters)
        {
            return SatoriProtocolHandler.GenerateSatoriProtocolNavigationUrl(page, parameters);
        }

        public static string UrlEncode(string url)
        {
            return System.Web.HttpUtility.UrlEncode(url);
        }

        public static string FormatAverageUserDifficultyRating(ArticleInstanceMetrics metrics)
        {
            if (metrics is null || ! metrics.AverageUserDifficultyRating.HasValue || metrics.TotalUserDifficultyRatings <= 2) {
                return "<span class=\"difficulty\">3.0</span><span class=\"votes\">(too few<span class=\"votes-text\"> votes</span>)</span>";
            }
            else {
                return $"<span class=\"difficulty\">{ metrics.AverageUserDifficultyRating.Value.ToString("F1") }</span><span class=\"votes\">({ metrics.TotalUserDifficultyRatings }<span class=\"votes-text\"> votes</span>)</span>";
            }
        }

        /// <summary>
        /// Transform a string of some basic Markdown to HTML such as we use in
        /// our news commentaries.
        /// </summary>
        public static string FormatHtml(string markup)
        {
            // Forms to cover:
            // _underscores_ -> italics
            // *asterisks* -> bold
            // \n -> br tag
            // [Text](url) -> anchor
            markup = System.Web.HttpUtility.HtmlEncode(markup);
            markup = italicsRegex.Replace(markup, m => $"<em>{m.Groups[1].Value}</em>");
            markup = boldRegex.Replace(markup, m => $"<strong>{m.Groups[1].Value}</strong>");
            markup = newLineRegex.Replace(markup, m => $"<br />");
            markup = linkRegex.Replace(markup, m =>
                {
                    var linkText = m.Groups[1].Value;
                    var linkUrl  = m.Groups[2].Value;
                    if (!IsPermittedLinkUrl(linkUrl))
                        return linkText;
                    return $"<a href=\"{linkUrl}\">{linkText}</a>";
                });
            return markup;
        }

        private static bool IsPermittedLinkUrl(string encodedUrl)
        {
            var url = urlIgnoredCharactersRegex.Replace(System.Web.HttpUtility.HtmlDecode(encodedUrl) ?? "", "");
            var match = urlSchemeRegex.Match(url);
            if (!match.Success)
                return true;

            var scheme = match.Groups[1].Value;
            if (scheme.Equals(Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase)
                || scheme.Equals(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)
                || scheme.Equals(Uri.UriSchemeMailto, StringComparison.OrdinalIgnoreCase))
                return true;

            var appMatch = urlSchemeRegex.Match(SatoriProtocolHandler.GenerateSatoriProtocolNavigationUrl(PageIdentifier.SignIn, null) ?? "");
            return appMatch.Success && scheme.Equals(appMatch.Groups[1].Value, StringComparison.OrdinalIgnoreCase);
        }

        public static string StripFormattingMarkup(string text)
        {
            text = italicsRegex.Replace(text, m => $"{m.Groups[1].Value}");
            text = boldRegex.Replace(text, m => $"{m.Groups[1].Value}");
            text = newLineRegex.Replace(text, m => $"");
            text = linkRegex.Replace(text, m => $"{m.Groups[1].Value}");
            return text;
        }

        public static bool IsDebug
        {
            #if DEBUG
            get { return true; }
            #else
            get { return false; }
            #endif
        }
    }
}
