/*
 * Handles simulated status API calls. A POST whose path matches the open-channel-requests pattern
 * opens the captured channel through StatusManager and reports success. Any other verb or path
 * yields a failure naming it. The work runs synchronously and is returned as an already-completed
 * task.
 */
using QuaviLio.Meltetec.Common.Api.Models;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers {
	public class StatusController : ISimulatedApiController {
		private Regex pathRegex = new Regex(@"/api/status/open-channel-requests/(.*)$", RegexOptions.IgnoreCase);

		public Task<WebApiResult> ProcessAsync(string verb, string path, string body) {
			WebApiResult result;

			if (verb.Trim().ToLowerInvariant() == "post") {
				if (pathRegex.IsMatch(path)) {
					// The pattern is not anchored at the start, and group 1 takes everything to
					// the end. For example, "/x/api/status/open-channel-requests/ab/cd" gives the
					// ID "ab/cd".
					var channelID = pathRegex.Match(path).Groups[1].Value;
					result = PostOpenChannelRequest(channelID);
				}

				else {
					result = new WebApiResult() {
						Success = false,
						Message = "Unexpected path: " + path
					};
				}
			}

			else {
				result = new WebApiResult() {
					Success = false,
					Message = "Unexpected verb: " + verb
				};
			}

			return Task.FromResult(result);
		}

		public WebApiResult PostOpenChannelRequest(string channelID) {
			StatusManager.OpenChannel(channelID);

			return new WebApiResult() {
				Success = true,
				Message = $"Successfully opened channel ID: {channelID}"
			};
		}
	}
}
