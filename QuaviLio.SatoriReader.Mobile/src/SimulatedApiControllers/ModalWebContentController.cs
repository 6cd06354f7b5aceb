using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
	/// <summary>
	/// Simulated API controller that retrieves modal web content from the server.
	/// </summary>
	public class ModalWebContentController : ISimulatedApiController
	{
		/// <summary>
		/// The body that was passed to the controller.
		/// </summary>
		private string body;

		/// <summary>
		/// Processes a request to the simulated API that we host on the device.
		/// </summary>
		/// <param name="verb">
		/// The HTTP verb the client code wishes to call in the simulated API.
		/// </param>
		/// <param name="path">
		/// The path that was called within the simulated API.
		/// </param>
		/// <param name="body">
		/// The request body sent by the caller.
		/// </param>
		/// <returns></returns>
		public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
		{
			// Kept on the instance but not read again in this controller.
			this.body = body;

			// Shared failure result, returned for any verb other than GET and for any exception
			// thrown while routing.
			var result = new WebApiResult()
			{
				Success = false,
				Message = "The request was not formed correctly."
			};

			try
			{
				// The verb match ignores case, but the verb is not trimmed, so " get" is rejected;
				// a null verb throws and falls into the catch below.
				if (verb.ToLowerInvariant() == "get")
				{
					// LastIndexOf returns -1 when there is no slash, so the whole path becomes the
					// segment. A trailing slash yields an empty segment, not null.
					var position = path.LastIndexOf("/");
					var urlEncodedUrl = (path.Length > position) ? path.Substring(position + 1) : null;

					// The last path segment is a URL-encoded URL, so any slashes in it must arrive
					// encoded, or only the part after the last one is used.
					return await this.GetAsync(urlEncodedUrl);
				}
				else
				{
					return result;
				}
			}
			catch (Exception)
			{
				return result;
			}
		}

		/// <summary>
		/// Returns a SatoriReader issue.
		/// </summary>
		/// <param name="urlEncodedUrl">
		/// The publicly accessible URL to the SatoriReader issue.
		/// </param>
		/// <returns>
		/// A WebAPIResult of type string containing the HTML of the requested page.
		/// </returns>
		public async Task<WebApiResult<string>> GetAsync(string urlEncodedUrl)
		{
			// Checked before any decoding or engine access, so an offline device gets a specific
			// message instead of the generic failure.
			var networkIsAvailable = NetworkUtilities.NetworkIsAvailable();
			
			if (!networkIsAvailable)
			{
				return new WebApiResult<string>()
				{
					Success = false,
					Message = "A network connection is required to view this content. Please try again when you have an internet connection."
				};
			}

			try
			{
				var engine = SatoriReaderEngine.Current;
				// Decoding runs before trimming, so encoded surrounding spaces such as "%20" are
				// also removed.
				var url = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl(HttpUtility.UrlDecode(urlEncodedUrl).Trim());
				// A missing session sends a null token rather than failing, so signed-out users
				// can still fetch content.
				var token = engine.UserManager.CurrentUserSession?.Token;
				var html = await NetworkUtilities.ApiGetAsync(url, token);
				// Any failure from decoding, the request or extraction lands in the catch below
				// with a fixed message.
				var payload = this.GetPayload(html);

				return new WebApiResult<string>()
				{
					Success = true,
					Result = payload
				};
			}
			catch /* for now, we are hiding the technical error from the consumer */
			{
				return new WebApiResult<string>()
				{
					Success = false,
					Message = $"Could not retrieve content for an unexpected reason. Please try again later."
				};
			}
		}

		/// <summary>
		/// Determines the payload to send to the renderer.
		/// </summary>
		/// <param name="html">
		/// The HTML of the page that is being viewed.
		/// </param>
		/// <returns>
		/// Either the specific sub-section of the HTML page that should be rendered on the mobile device,
		/// or the entire page, if no include/exclude information has been provided.
		/// </returns>
		private string GetPayload(string html)
		{
			// Either the long or the short marker form may open or close, and the forms can be
			// mixed. Singleline lets the content span lines, and the greedy group runs from the
			// first start marker to the last end marker, taking in any marker pairs between them.
			var regex = new Regex(@"(\<!--\s*start-mobile-content\s*--\>|\<!--\s*smc\s*--\>)(.*)(\<!--\s*end-mobile-content\s*--\>|\<!--\s*emc\s*--\>)", (RegexOptions.IgnoreCase | RegexOptions.Singleline));
			var match = regex.Match(html);

			if (match.Success)
			{
				// Group 2 holds only the content between the markers; the markers themselves are
				// dropped.
				return match.Groups[2].Value;
			}
			else
			{
				// Without both markers, the whole page is returned unchanged.
				return html;
			}
		}
	}

}
