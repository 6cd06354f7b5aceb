using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common.Api.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
	/// <summary>
	/// Simulates API controller that polls and retrieves the result of polling.
	/// </summary>
	public class PollableStatusController : ISimulatedApiController
	{
		/// <summary>
		/// Processes a request against the API.
		/// </summary>
		/// <param name="verb">
		/// The HTTP verb used to access the resource.
		/// </param>
		/// <param name="path">
		/// The portion following the host for which the request was made.
		/// </param>
		/// <param name="body">
		/// The request body sent by the caller.
		/// </param>
		/// <returns>
		/// A WebApiResult object containing the information requested.
		/// </returns>
		public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
		{
			// Unlike the other controllers, the verb is trimmed before the match. There is no
			// try/catch here, so a null verb or path throws to the caller.
			if (verb.Trim().ToLowerInvariant() == "get")
			{
				// With no slash, LastIndexOf returns -1 and the whole path becomes the slot ID. A
				// trailing slash gives an empty ID, not null.
				var position = path.LastIndexOf("/");
				var slotID = (path.Length > position) ? path.Substring(position + 1) : null;

				return await this.Get(slotID);
			}
			else
			{
				return new WebApiResult()
				{
					Success = false,
					Message = "Unexpected verb: " + verb
				};
			}
		}

		/// <summary>
		/// Retrieves a pollable status.
		/// </summary>
		/// <param name="slotID">
		/// The ID of the status which should be polled.
		/// </param>
		/// <returns>
		/// A WebApiResult containing the PollableStatus object that corresponds to the provided ID.
		/// </returns>
		public Task<WebApiResult<PollableStatus>> Get(string slotID)
		{
			// Success is reported whatever PollStatus returns, so callers must handle a null or
			// unknown-slot Result themselves.
			var pollableStatus = PollableStatusManager.PollStatus(slotID);

			// Completes synchronously; Task.FromResult only fits the async interface.
			return Task.FromResult<WebApiResult<PollableStatus>>(new WebApiResult<PollableStatus>()
			{
				Success = true,
				Message = "Successfully retrieved status.",
				Result = pollableStatus
			});
		}

	}
}
