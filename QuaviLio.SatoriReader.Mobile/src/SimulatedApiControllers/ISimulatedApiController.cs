using System.Threading.Tasks;
using QuaviLio.Meltetec.Common.Api.Models;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    /// <summary>
    ///     A class that can simulate certain API calls.
    /// </summary>
    public interface ISimulatedApiController
    {
        /// <summary>
        /// Receives the verb, path and body of a call as plain strings and returns the outcome as a
        /// WebApiResult.
        /// </summary>
        Task<WebApiResult> ProcessAsync(string verb, string path, string body);
    }
}
