/*
 * A simulated API endpoint that answers only GET. It initializes the subscription manager with the
 * current session, processes pending purchases, and replies with a fixed success message. Any
 * other verb, or any exception, yields the malformed-request error result.
 */
using System;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Meltetec.Common.Api.Models;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using Newtonsoft.Json;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    public class AdHocTestingController : ISimulatedApiController
    {
        private string body;

        public AdHocTestingController()
        {
        }

        public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
        {
            this.body = body;
            var error = new WebApiResult() { Success = false, Message = "The request was not formed correctly." };

            try
            {
                if (verb.ToLowerInvariant() == "get")
                {
                    return await this.GetAsync();
                }

                return error;
            }
            catch (Exception)
            {
                return error;
            }
        }

        public async Task<WebApiResult> GetAsync()
        {
            var engineForTestingOnly = SatoriReaderEngine.Current;
            var sessionForTestingOnly = engineForTestingOnly.UserManager.CurrentUserSession;

            // InitAsync is awaited before pending purchases are processed, so the manager first
            // receives the data store and this session's user ID and token; with no session this
            // line throws and ProcessAsync returns the error.
            await SatoriReaderEngine.Current.SubscriptionManager.InitAsync(engineForTestingOnly.DataStore, sessionForTestingOnly.UserID, sessionForTestingOnly.Token);
            await SatoriReaderEngine.Current.SubscriptionManager.ProcessPendingPurchasesAsync();

            return new WebApiResult()
            {
                Success = true,
                Message = "Hi there."
            };
        }
    }
}
