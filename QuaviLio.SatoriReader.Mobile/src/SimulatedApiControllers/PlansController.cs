using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using QuaviLio.Meltetec.Common.Payments;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
	/// <summary>
	/// Simulated API controller which allows for interacting with the payment provider.
	/// </summary>
	public class PlansController : ISimulatedApiController
	{
		/// <summary>
		/// The name of this component.
		/// </summary>
		private static readonly string COMPONENT_NAME = "PlansController";
		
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

			var result = new WebApiResult()
			{
				Success = false,
				Message = "The request was not formed correctly."
			};

			try
			{
				// Every GET returns the plan list whatever the path is, since the path is never
				// inspected.
				if (verb.ToLowerInvariant() == "get")
				{
					return await this.GetAsync();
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
		/// Returns the list of all available payment provider plans.
		/// </summary>
		/// <returns>
		/// The list of all available payment provider plans.
		/// </returns>
		public async Task<WebApiResult<IEnumerable<PaymentProviderPlan>>> GetAsync()
		{
			var engine = SatoriReaderEngine.Current;
			// The session is read before the network check, but it is only tested after that
			// check, so an offline device always gets the network message even when signed out.
			var userSession = engine.UserManager.CurrentUserSession;

			var networkIsAvailable = NetworkUtilities.NetworkIsAvailable();
			if (!networkIsAvailable)
			{
				return new WebApiResult<IEnumerable<PaymentProviderPlan>>()
				{
					Success = false,
					Message = "In order to provide you with the currently available plans, we need an internet connection. Please connect to the internet and try again."
				};
			}

			if (userSession == null)
			{
				return new WebApiResult<IEnumerable<PaymentProviderPlan>>()
				{
					Success = false,
					Message = $"You must be logged in to view plan data. Please log in and try again."
				};
			}

			try
			{
				// The subscription manager is rebuilt before every refresh, so each request starts
				// from a new manager and not one left over from an earlier call.
				await engine.ReinitializeSubscriptionManager();
				await engine.SubscriptionManager.RefreshPlansAsync();
				
				// Plans is read after the refresh completes, so it holds the list just loaded.
				return new WebApiResult<IEnumerable<PaymentProviderPlan>>()
				{
					Success = true,
					Message = "Successfully retrieved plans.",
					Result = engine.SubscriptionManager.Plans
				};
			}
			catch (Exception ex) /* for now, we are hiding the technical error from the consumer */
			{
				// The full exception is logged here, while the caller gets only a generic message.
				await (SatoriReaderEngine.Current.Logger).LogErrorAsync(ex, COMPONENT_NAME, "Could not retrieve plans.");

				return new WebApiResult<IEnumerable<PaymentProviderPlan>>()
				{
					Success = false,
					Message = $"Could not retrieve available plans for an unknown reason. Please try again later or write to support@reading-app.example for assistance."
				};
			}
		}
	}
}
