/*
 * Fetches a discussion configuration for a topic or article instance from the server on behalf of
 * a simulated GET request. ProcessAsync takes the last path segment as the code and calls
 * GetAsync. GetAsync requires a network connection and a logged-in session, then requests the
 * configuration with the session token. Non-GET verbs and exceptions yield the generic
 * malformed-request failure.
 */
using System;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common.Api.Models;
using Newtonsoft.Json;
using SatoriReaderWebContentEngine.ResultModels;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    public class DiscussionConfigurationController : ISimulatedApiController
    {
        private string body;

        public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
        {
            this.body = body;

            var errorResult = new WebApiResult() { Success = false, Message = "The request was not formed correctly." };

            try
            {
                if (verb.ToLowerInvariant() == "get")
                {
                    var lastSlashPos = path.LastIndexOf("/");
                    // The text after the last slash becomes the code, so
                    // "/api/discussion-configuration/t5" gives "t5". A path with no slash is used
                    // whole, and a trailing slash gives an empty code.
                    var topicOrArticleInstanceCode = path.Length > lastSlashPos ? path.Substring(lastSlashPos + 1) : null;

                    return await this.GetAsync(topicOrArticleInstanceCode);
                }
                else
                {
                    return errorResult;
                }
            }
            catch (Exception)
            {
                return errorResult;
            }
        }


        #region Methods

        public async Task<WebApiResult<DiscussionConfiguration>> GetAsync(string topicOrArticleInstanceCode)
        {
            var session = SatoriReaderEngine.Current.UserManager.CurrentUserSession;

            // Connectivity is checked before the session, so offline users see the network message
            // even when logged out.
            if (!NetworkUtilities.NetworkIsAvailable())
            {
                return new WebApiResult<DiscussionConfiguration>()
                {
                    Success = false,
                    Message = "An active internet connection is required to load discussion content. Please connect to the internet and try again."
                };
            }

            // The session token is needed for the request below, so a logged-out user is stopped
            // before anything is sent.
            if (session == null)
            {
                return new WebApiResult<DiscussionConfiguration>()
                {
                    Success = false,
                    Message = "You must be logged in to load discussion content. Please log in and try again."
                };
            }

            try
            {
                // Download the discussion configuration
                var downloadedConfigResult = JsonConvert.DeserializeObject<WebApiResult<DiscussionConfiguration>>(await NetworkUtilities.ApiGetAsync
                     (NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/api/discussion-configuration/" + topicOrArticleInstanceCode),
                     session.Token));

                // Passes on the server's success flag; on failure the server's message is kept,
                // and its Result, possibly null, is passed on as is.
                return new WebApiResult<DiscussionConfiguration>()
                {
                    Success = downloadedConfigResult.Success,
                    Message = downloadedConfigResult.Success ? "Successfully retrieved discussion configuration." : downloadedConfigResult.Message,
                    Result = downloadedConfigResult.Result
                };
            }
            catch(Exception)
            {
                // Any exception from the request or from deserializing the response gives this
                // fixed failure message.
                return new WebApiResult<DiscussionConfiguration>()
                {
                    Success = false,
                    Message = "Unexpectedly could not load discussion configuration. Please try again later or write to support@app.example for assistance."
                };
            }
        }

        #endregion
    }
}
