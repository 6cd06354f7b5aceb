// Stand-in for the app's web API server: how requests are read and answers written (camelCase JSON
// in the app's own WebApiResult shape, the session token header).
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;

namespace QuaviLio.SatoriReader.StandInServer
{
    public static class ApiResults
    {
        public static IResult Json(object value, int statusCode = StatusCodes.Status200OK)
        {
            return Results.Content(JsonConvert.SerializeObject(value, SerializationUtilities.GetGlobalJsonSettings(false)), "application/json; charset=utf-8", null, statusCode);
        }

        public static IResult Success(string message)
        {
            return Json(new WebApiResult { Success = true, Message = message });
        }

        public static IResult Success<T>(T result, string message)
        {
            return Json(new WebApiResult<T> { Success = true, Message = message, Result = result });
        }

        public static IResult Failure(string message)
        {
            return Json(new WebApiResult { Success = false, Message = message });
        }

        /// <summary>The JSON body as T; an empty body gives default(T).</summary>
        public static async Task<T> ReadBodyAsync<T>(HttpRequest request)
        {
            using (var reader = new StreamReader(request.Body))
            {
                return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
            }
        }

        public static string GetSessionToken(HttpRequest request)
        {
            string token = request.Headers[Constants.RequestHeaders.SESSION_TOKEN];
            return string.IsNullOrEmpty(token) ? null : token;
        }

        /// <summary>The caller's live session and its user, or null.</summary>
        public static UserSession GetUserSession(HttpRequest request, ServerState state)
        {
            lock (state.Lock)
            {
                var session = state.FindSession(GetSessionToken(request));
                return session == null ? null : state.ToUserSession(session, null);
            }
        }

        /// <summary>Where this server is reached, e.g. "http://127.0.0.1:5080", for urls it hands out.</summary>
        public static string GetBaseUrl(HttpRequest request)
        {
            return request.Scheme + "://" + request.Host.Value;
        }
    }
}
