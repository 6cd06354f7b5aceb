/*
 * Handles a simulated sessions API request in-process. ProcessAsync accepts only POST, in any
 * letter case, and stores the body in a field. PostAsync then deserializes that body as a
 * SessionRequest and signs in through the UserManager of SatoriReaderEngine.Current. Any exception
 * becomes the generic "not formed correctly" result, including one from a null verb or a malformed
 * body. ProcessAsync must run before PostAsync, because PostAsync reads the stored body.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Meltetec.Common.Api.Models;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers {
	public class SessionsController : ISimulatedApiController {
		#region Private Fields 

		private string body;

		#endregion

		#region Public Methods

		public async Task<WebApiResult> ProcessAsync (string verb, string path, string body) {
			this.body = body;

			var error = new WebApiResult() {
				Success = false,
				Message = "The request was not formed correctly."
			};

			try {
				if (verb.ToLowerInvariant() == "post") {
					return await PostAsync();
				}

				else return error;
			}

			catch (Exception) {
				return error;
			}
		}

		public async Task<WebApiResult> PostAsync () {
			var deserializedBody = JsonConvert.DeserializeObject<SessionRequest>(body);
			var engine = SatoriReaderEngine.Current;

			// Username-and-password login needs both fields to be non-blank. When it runs, its
			// result is final, so any token in the same body is ignored.
			if (!string.IsNullOrWhiteSpace(deserializedBody.Username) && !string.IsNullOrWhiteSpace(deserializedBody.Password)) {
				var logInUsernameResult = await engine.UserManager.LogInAsync(deserializedBody.Username, deserializedBody.Password, deserializedBody.GoogleRecaptchaToken);

				// The success message is fixed here, so any message from the login result is
				// dropped, unlike on the token path.
				if (logInUsernameResult.Success) {
					return new WebApiResult() {
						Success = true,
						Message = "Successfully signed in."
					};
				}

				else {
					return new WebApiResult() {
						Success = false,
						Message = logInUsernameResult.Message
					};
				}
			}

			if (!string.IsNullOrWhiteSpace(deserializedBody.Token)) {
				var logInTokenResult = await engine.UserManager.LogInMagicAsync(deserializedBody.Token);

				if (logInTokenResult.Success) {
					return new WebApiResult() {
						Success = true,
						Message = logInTokenResult.Message
					};
				}

				else {
					return new WebApiResult() {
						Success = false,
						Message = logInTokenResult.Message
					};
				}
			}

			// This is reached when neither a complete username-and-password pair nor a token is
			// present, for example with a body of "{}".
			return new WebApiResult() {
				Success = false,
				Message = "Unrecognized login type."
			};
		}

		#endregion
	}
}
