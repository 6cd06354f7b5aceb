/*
 * Static HTTP helpers for calls to the reading service and other URLs. Each public call builds a
 * fresh request in PrepareRequest, attaching the session token header when one is given, and sends
 * it through one shared HttpClient. Results come back as a string, bytes or just a status code.
 * Download and Api calls wrap any failure in DownloadFailedException carrying the URL, while
 * TestUrlAsync lets exceptions through unchanged.
 */
using QuaviLio.Meltetec.Common;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
    public class NetworkUtilities
    {
        /// <summary>
        /// Shared by every request so connections are reused; headers go on each
        /// HttpRequestMessage, not on the client.
        /// </summary>
        private static HttpClient client = new HttpClient();
        private static readonly string SESSION_TOKEN_HEADER_NAME = "Satori-Reader-Session-Token";
        private static readonly string SATORI_READER_URL_PREFIX = "https://www.reading-service.example";
        /// <summary>
        /// Environment variable that, when set, replaces SATORI_READER_URL_PREFIX (for example
        /// http://127.0.0.1:5000 for a local server).
        /// </summary>
        private static readonly string SATORI_READER_URL_PREFIX_VARIABLE = "SATORI_SERVER_URL_PREFIX";

        public static string GetFullyQualifiedSatoriReaderUrl(string serverPath)
        {
            // A path such as "/api/x" gets the prefix prepended directly, so without the leading
            // slash the host and path would run together; a null path throws
            // NullReferenceException here.
            if (!serverPath.StartsWith("/")) { throw new Exception("The server path must start with \"/\". Ex: /api/foobar"); }
            // The environment variable is read on every call, so setting it at run time redirects
            // later requests.
            return (Environment.GetEnvironmentVariable(SATORI_READER_URL_PREFIX_VARIABLE) ?? SATORI_READER_URL_PREFIX) + serverPath;
        }

        public static async Task<byte[]> DownloadFileAsync(string url, string sessionToken)
        {
            return await NetworkUtilities.DownloadFileAsync(url, sessionToken, CancellationToken.None);
        }

        /// <summary>
        /// The status code is not checked, so an error response's body is returned as bytes.
        /// Cancellation and network errors arrive as DownloadFailedException with the original as
        /// the inner exception.
        /// </summary>
        public static async Task<byte[]> DownloadFileAsync(string url, string sessionToken, CancellationToken cancellationToken)
        {
            try
            {
                return await ExecuteRequestForBytesAsync(PrepareRequest(HttpMethod.Get, url, sessionToken, null), cancellationToken);
            }
            catch (Exception exception)
            {
                throw new DownloadFailedException(exception.Message, url, exception);
            }
        }

        public static async Task<HttpStatusCode> TestUrlAsync(HttpMethod method, string url, string sessionToken)
        {
            return await NetworkUtilities.TestUrlAsync(method, url, sessionToken, CancellationToken.None);
        }

        /// <summary>
        /// Only the status code is used; exceptions are not wrapped.
        /// </summary>
        public static async Task<HttpStatusCode> TestUrlAsync(HttpMethod method, string url, string sessionToken, CancellationToken cancellationToken)
        {
            return await ExecuteRequestForStatusCodeAsync(PrepareRequest(method, url, sessionToken, null), cancellationToken);
        }

        public static async Task<string> ApiGetAsync(string url, string sessionToken)
        {
            return await ExecuteApiCallAsync(HttpMethod.Get, url, null, sessionToken, CancellationToken.None);
        }

        public static async Task<string> ApiGetAsync(string url, string sessionToken, CancellationToken cancellationToken)
        {
            return await ExecuteApiCallAsync(HttpMethod.Get, url, null, sessionToken, cancellationToken);
        }

        /// <summary>
        /// A null body sends the request with no content; otherwise ExecuteApiCallAsync serializes
        /// it to JSON.
        /// </summary>
        public static async Task<string> ApiPostAsync(string url, Object body, string sessionToken)
        {
            return await ExecuteApiCallAsync(HttpMethod.Post, url, body, sessionToken, CancellationToken.None);
        }

        public static async Task<string> ApiPostAsync(string url, Object body, string sessionToken, CancellationToken cancellationToken)
        {
            return await ExecuteApiCallAsync(HttpMethod.Post, url, body, sessionToken, cancellationToken);
        }

        public static async Task<string> ApiPutAsync(string url, Object body, string sessionToken)
        {
            return await ExecuteApiCallAsync(HttpMethod.Put, url, body, sessionToken, CancellationToken.None);
        }

        public static async Task<string> ApiPutAsync(string url, Object body, string sessionToken, CancellationToken cancellationToken)
        {
            return await ExecuteApiCallAsync(HttpMethod.Put, url, body, sessionToken, cancellationToken);
        }

        public static async Task<string> ApiDeleteAsync(string url, string sessionToken)
        {
            return await ExecuteApiCallAsync(HttpMethod.Delete, url, null, sessionToken, CancellationToken.None);
        }

        public static async Task<string> ApiDeleteAsync(string url, string sessionToken, CancellationToken cancellationToken)
        {
            return await ExecuteApiCallAsync(HttpMethod.Delete, url, null, sessionToken, cancellationToken);
        }

        /// <summary>
        /// True only for full Internet access; constrained, local-only or unknown access all return
        /// false.
        /// </summary>
        public static bool NetworkIsAvailable()
        {
            return Xamarin.Essentials.Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        private static async Task<string> ExecuteApiCallAsync(HttpMethod method, string url, Object body, string sessionToken, CancellationToken cancellationToken)
        {
            try
            {
                // The JSON comes from the shared serializer settings and is sent as UTF-8 with
                // content type application/json; serialization errors are wrapped like network
                // errors.
                StringContent requestContent = (body == null) ? null :
                    new StringContent(
                        JsonConvert.SerializeObject(body, SerializationUtilities.GetGlobalJsonSettings(false)),
                        Encoding.UTF8,
                        "application/json"
                    );
                return await ExecuteRequestForStringAsync(PrepareRequest(method, url, sessionToken, requestContent), cancellationToken);
            }
            catch (Exception exception)
            {
                throw new DownloadFailedException(exception.Message, url, exception);
            }
        }

        /// <summary>
        /// A new message is built per call because HttpClient refuses to send the same
        /// HttpRequestMessage twice.
        /// </summary>
        private static HttpRequestMessage PrepareRequest(HttpMethod method, string url, string sessionToken, HttpContent content)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, url);
            if (sessionToken != null)
            {
                request.Headers.Add(SESSION_TOKEN_HEADER_NAME, sessionToken);
            }
            if (content != null)
            {
                request.Content = content;
            }
            return request;
        }

        private static async Task<string> ExecuteRequestForStringAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The response status is not inspected here either; the body text is returned whatever
            // the status.
            return await (await NetworkUtilities.client.SendAsync(request, cancellationToken)).Content.ReadAsStringAsync();
        }

        private static async Task<byte[]> ExecuteRequestForBytesAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            return await (await NetworkUtilities.client.SendAsync(request, cancellationToken)).Content.ReadAsByteArrayAsync();
        }

        private static async Task<HttpStatusCode> ExecuteRequestForStatusCodeAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Only StatusCode is taken from the response.
            return (await NetworkUtilities.client.SendAsync(request, cancellationToken)).StatusCode;
        }
    }
}
