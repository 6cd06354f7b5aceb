/*
 * Answers simulated GET requests with the device's system theme, read from the application
 * environment as a string. It reports failure when the theme is unavailable, the verb is not GET,
 * or an exception occurs.
 */
using QuaviLio.Meltetec.Common.Api.Models;
using System;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    public class SystemThemeController : ISimulatedApiController
    {
        /// <summary>
        /// The path and body are ignored, and only the verb affects the outcome.
        /// </summary>
        public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
        {
            // Completes at once, because the method does no real asynchronous work.
            await Task.CompletedTask;

            try
            {
                if (verb.ToLowerInvariant() == "get")
                {
                    // Availability is checked before SystemTheme is read, so devices without the
                    // value get a failure message.
                    if (SatoriReaderApplication.Current.Environment.SystemThemeIsAvailable)
                    {
                        // The result is the theme value's ToString() text.
                        return new WebApiResult<string>
                        {
                            Success = true,
                            Result = SatoriReaderApplication.Current.Environment.SystemTheme.ToString(),
                        };
                    }
                    else
                    {
                        return new WebApiResult
                        {
                            Success = false,
                            Message = "The system theme is not available on this device.",
                        };
                    }
                }
                else
                {
                    return new WebApiResult
                    {
                        Success = false,
                        Message = "Unexpected verb.",
                    };
                }
            }
            catch (Exception)
            {
                // Any exception, including a null verb failing in ToLowerInvariant, yields this
                // generic failure.
                return new WebApiResult
                {
                    Success = false,
                    Message = "Unexpected error.",
                };
            }
        }
    }
}
