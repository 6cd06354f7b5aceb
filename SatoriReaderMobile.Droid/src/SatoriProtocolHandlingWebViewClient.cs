/*
 * Routes URL loads requested by the web view. Links to the site's articles or discussions become
 * in-app navigation URLs, and other web links open outside the app. Mailto and rate links launch
 * system intents, and app-protocol URLs go to callbacks the host assigns. Both load overrides
 * funnel into one shared method, and an unassigned callback still leaves its URL consumed.
 */
using System;
using Android.Webkit;
using Android.App;
using Android.Graphics;
using Android.Content;
using Android.Util;
using QuaviLio.SatoriReader.Mobile;
using System.IO;
using Android.Net;
using System.Text.RegularExpressions;
using Android.Preferences;
using Uri = Android.Net.Uri;

namespace SatoriReaderMobile.Droid
{
	/// <summary>
	/// Protocol handling web view works around
	/// lack of ability to intercept a 'call',
	/// rather than going off to another web page.
	/// </summary>
	public class SatoriProtocolHandlingWebViewClient
		: WebViewClient
	{
		/// <summary>
		/// Used only to start intents for links that leave the app.
		/// </summary>
		protected Activity activity = null;
		public System.Action OnPageLoaded { get; set; }
		public System.Action<string> OnNavigationRequested { get; set; }
		public System.Action<string> OnSimulatedRestCall { get; set; }
		public SatoriProtocolHandlingWebViewClient(
			Activity activity
		)
			: base()
		{
			this.activity = activity;
		}

		/// <summary>
		/// Newer overload that receives a request object; it only turns the URL into a string for
		/// the shared handler.
		/// </summary>
		[Android.Annotation.TargetApi(Value = 24)]
		public override bool ShouldOverrideUrlLoading (WebView view, IWebResourceRequest request)
		{
			string url = request.Url.ToString();
			return ShouldOverrideUrlLoadingCommon(view, url);
		}

		[Obsolete]
		public override bool ShouldOverrideUrlLoading(WebView view, string url)
		{
			return ShouldOverrideUrlLoadingCommon(view, url);
		}

		/// <summary>
		/// Returning true stops the web view from loading the URL itself; false is reached only
		/// when no rule matches, and lets it load normally.
		/// </summary>
		protected bool ShouldOverrideUrlLoadingCommon(WebView view, string url)
		{
			ThreadReporter.DebugBreakIfNotMainThread("ShouldOverrideUrlLoadingCommon");

			var uri = Uri.Parse (url);

			if (uri.Scheme.ToLowerInvariant () == "http" || uri.Scheme.ToLowerInvariant () == "https")
			{
				string code = null;
				// The patterns are unanchored and case-insensitive, and the article pattern is
				// tested before the discussion one.
				Regex regexValidateCode = new Regex ("http[s]?://(www\\.)?storysite.example/articles/.*", RegexOptions.IgnoreCase);
				Regex regexExtractCode = new Regex ("/articles/(.*)", RegexOptions.IgnoreCase);
				Regex regexValidateAssistingPersonaDiscussion = new Regex ("http[s]?://(www\\.)?storysite.example/discussion/([a-zA-Z0-9-]+)", RegexOptions.IgnoreCase);

				// Null when the link has no such query parameter; it is passed along either way.
				var highlightedCommentId = uri.GetQueryParameter ("highlightedCommentId");
				if (regexValidateCode.IsMatch (url)) {
					// Takes everything after /articles/ in the path, so "/articles/abc-12" gives
					// the code "abc-12", and any further segments stay in it.
					var m = regexExtractCode.Match (uri.Path);
					code = m.Groups [1].Value;

					var nav = HtmlRenderHelpers.GenerateNavigationUrl (PageIdentifier.Discussion,
						PageParameters.ARTICLE_INSTANCE_CODE, code,
						PageParameters.DISCUSSION_HIGHLIGHTED_COMMENT_ID, highlightedCommentId
					);
					if (OnNavigationRequested != null) {
						OnNavigationRequested (nav);
					}
					return true;
				}

				if (regexValidateAssistingPersonaDiscussion.IsMatch (url)) {
					var m = regexValidateAssistingPersonaDiscussion.Match (url);
					var id = m.Groups [2].Value;

					var nav = HtmlRenderHelpers.GenerateNavigationUrl (PageIdentifier.DiscussionSpecial,
						PageParameters.DISCUSSION_TOPIC_NAME, id,
						PageParameters.DISCUSSION_HIGHLIGHTED_COMMENT_ID, highlightedCommentId
					);
					if (OnNavigationRequested != null) {
						OnNavigationRequested (nav);
					}
					return true;
				}

				// Any other http or https link goes to an external viewer instead of the web view.
				var intent = new Intent (Intent.ActionView, uri);
				activity.StartActivity (intent);
				return true;
			}
				
			if (uri.Scheme.ToLowerInvariant () == "mailto") {
				// The whole URI is lowercased before the scheme prefix is stripped, so the address
				// reaches the mail app in lowercase.
				string testEmail = uri.ToString ().ToLowerInvariant ().Replace ("mailto:", "");
				Intent intent = new Intent (Intent.ActionSend);
				intent.SetType ("text/plain");
				intent.PutExtra (Intent.ExtraEmail, new string[] { testEmail });
				intent.PutExtra (Intent.ExtraSubject, "Question / feedback about Satori Reader");
				activity.StartActivity (intent);
				return true;
			}

			if (uri.Scheme.ToLowerInvariant () == "rate") {
				// Restricting the intent to one package opens a fixed listing directly in the
				// store app.
				Intent intent = new Intent (Intent.ActionView);
				intent.SetData (Uri.Parse ("https://play.google.com/store/apps/details?id=com.quavilio.SatoriReader"));
				intent.SetPackage ("com.android.vending");
				activity.StartActivity (intent);
				return true;
			}
			// Web, mailto and rate schemes have all returned by here, so only app-protocol URLs
			// reach these checks.
			if (SatoriProtocolHandler.IsNavigationCall (url))
			{
				if(OnNavigationRequested != null)
				{
					OnNavigationRequested (url);
				}
				return true;
			}
			if (SatoriProtocolHandler.IsPageLoadedCallback (url)) {
				if(OnPageLoaded != null) {
					OnPageLoaded();
				}
				return true;
			}
			if (SatoriProtocolHandler.IsSimulatedRestCall (url)) {
				if(OnSimulatedRestCall != null) {
					OnSimulatedRestCall(url);
				}
				return true;
			}
			return false;
		}
	}
}
