/*
 * Handles simulated requests against the app's log. POST with a body appends one entry, POST
 * without a body uploads the whole log to the server, and DELETE clears it. ProcessAsync
 * dispatches on the verb, PostAsync chooses between appending and uploading, and each operation
 * catches its own exceptions and reports them as an unsuccessful result. Uploading reads the full
 * log text and sends it in chunks, stopping at the first chunk the server rejects.
 */
using System.Net.Http;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.SatoriReader.Mobile.RequestModels;
using QuaviLio.Meltetec.Common.Api.Models;
using Newtonsoft.Json;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    public class LogsController : ISimulatedApiController
    {
        private string body;

        public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
        {
            this.body = body;

            var errorResult = new WebApiResult() { Success = false, Message = "The request was not formed correctly." };

            try
            {
                if (verb.ToLowerInvariant() == "post")
                {
                    return await this.PostAsync(body);
                }
                else if (verb.ToLowerInvariant() == "delete")
                {
                    return await this.DeleteAsync();
                }
                else
                {
                    return errorResult;
                }
            }
            catch
            {
                return errorResult;
            }
        }


        #region Methods

        public async Task<WebApiResult> PostAsync(string body)
        {
            // A null body selects the upload path instead of appending an entry.
            if (body == null)
            {
                return await this.UploadLogsToServerAsync();
            }

            LogEntryRequest logEntry = null;

            try
            {
                // Malformed JSON is caught here so the caller gets a specific deserialization
                // message instead of the generic error.
                logEntry = JsonConvert.DeserializeObject<LogEntryRequest>(body);
            }
            catch
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "Could not deserialize log entry."
                };
            }

            return await this.AddMessageToLogsAsync(logEntry);
        }

        private async Task<WebApiResult> AddMessageToLogsAsync(LogEntryRequest logEntry)
        {
            try
            {
                // Severity is compared as text. "0" marks an error by tagging the component name,
                // because both severities go through the same info-level log call.
                if (logEntry.Severity == "0")
                {
                    logEntry.ComponentName += " [ERROR]";
                }

                await SatoriReaderEngine.Current.Logger.LogInfoAsync(logEntry.ComponentName, logEntry.Message);
                System.Console.WriteLine("[{0}] {1}", logEntry.ComponentName, logEntry.Message);

                return new WebApiResult()
                {
                    Success = true,
                    Message = "Successfully logged message."
                };
            }
            catch
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "Unexpectedly could not log message."
                };
            }
        }

        private async Task<WebApiResult> UploadLogsToServerAsync()
        {
            try
            {
                // Divide logs into chunks if needed
                int MAX_LENGTH = 500_000;
                // The whole log is read into memory once and sliced into pieces of at most 500,000
                // characters.
                string allText = await SatoriReaderEngine.Current.Logger.ReadAllText();

                int pos = 0;

                do
                {
                    // The last chunk takes whatever remains, so 1,200,000 characters are sent as
                    // 500,000, 500,000 and 200,000. Because the loop checks its condition after
                    // the body, an empty log still sends one empty chunk.
                    var chunkLength = pos + MAX_LENGTH > allText.Length ? allText.Length - pos : MAX_LENGTH;
                    var chunk = allText.Substring(pos, chunkLength);

                    var request = new ClientLogUploadRequest();
                    // When no one is logged in, the user ID falls back to "unspecified" and the
                    // token to null, so logs can be uploaded while logged out.
                    request.UserID = SatoriReaderEngine.Current.UserManager.CurrentUserSession?.UserID ?? "unspecified";
                    request.LogText = chunk;
                    var requestResult = JsonConvert.DeserializeObject<WebApiResult>(await NetworkUtilities.ApiPostAsync
                        (NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/api/client-logs"), request,
                        SatoriReaderEngine.Current.UserManager.CurrentUserSession?.Token));

                    // The first rejected chunk ends the upload with the server's message. Chunks
                    // already sent stay sent.
                    if (!requestResult.Success)
                    {
                        return new WebApiResult()
                        {
                            Success = false,
                            Message = requestResult.Message
                        };
                    }

                    // Advancing by the actual chunk length makes pos equal the text length after
                    // the last chunk, which ends the loop.
                    pos += chunkLength;
                }
                while (pos < allText.Length);

                return new WebApiResult()
                {
                    Success = true,
                    Message = "Successfully sent logs to developer. You may now clear logs (recommended)."
                };
            }
            catch
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "Could not send logs for an unknown reason."
                };
            }
        }

        /// <summary>
        /// Clearing runs regardless of whether the logs were uploaded first.
        /// </summary>
        public async Task<WebApiResult> DeleteAsync()
        {
            try
            {
                await SatoriReaderEngine.Current.Logger.ClearAsync();

                return new WebApiResult()
                {
                    Success = true,
                    Message = "Successfully cleared logs."
                };
            }
            catch
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "Could not clear logs for an unknown reason."
                };
            }
        }

        #endregion
    }
}
