/*
 * Downloads a URL's bytes but skips the download when the server reports the same version as last
 * time. The version is stored per user and per lowercased URL in a key-value store, as a JSON pair
 * of header type and value taken from the first available of ETag, Content-MD5 and Last-Modified.
 * GetCacheableWebResourceAsync checks with a HEAD request when a record exists, and downloads with
 * GET when there is no record, when the version changed, or when forced, then saves the new
 * version. Failures become an Error result rather than an exception, and Unchanged results carry
 * no content.
 */
using QuaviLio.Meltetec.Common;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
    public class CacheableWebResource
    {
        #region Constants

        /// <summary>
        /// Example: userID "u1" and URL "/Data/A.json" give
        /// "WebResourceVersionInfo_u1_/data/a.json", so URLs that differ only in letter case share
        /// one record.
        /// </summary>
        private static readonly string WEB_RESOURCE_VERSION_INFO_KEY_FORMAT = "WebResourceVersionInfo_{0}_{1}";

        #endregion

        #region Public Methods

        /// <summary>
        /// force only skips the Unchanged shortcut; the HEAD request is still sent when a record
        /// exists, and the record is rewritten after the download.
        /// </summary>
        public static async Task<GetWebResourceResult> GetCacheableWebResourceAsync(string userID, string url, bool force, IKeyValueDataStore datastore)
        {
            var result = new GetWebResourceResult();

            if (userID == null)
            {
                // Every resource fetched without a user shares this fixed key segment.
                userID = "NON_USER_SPECIFIC";
            }

            try
            {
                // See if we have some local metadata about the resource we're downloading
                var localVersionInfo = await GetWebResourceVersionInfoAsync(userID, url, datastore);

                if (localVersionInfo != null)
                {
                    var response = await ExecuteWebResourceHeadRequestAsync(url);
                    // A failed HEAD throws into the catch and ends the call with Error; it does
                    // not fall back to a plain download.
                    response.EnsureSuccessStatusCode();

                    // If we have some local version identifying data about the resource we're downloading, 
                    // check for a cache change to avoid redownloading the file if it hasn't changed
                    var webVersionHeaderValue = GetServerWebResourceVersionHeaderValue(response, localVersionInfo.VersionHeaderType);

                    // The comparison is ordinal string equality on the formatted header values.
                    if (localVersionInfo.VersionHeaderValue == webVersionHeaderValue && !force)
                    {
                        result.Result = GetWebResourceResultType.Unchanged;
                        return result;
                    }
                }

                // If we have no prior metadata about the resource, or if it did not indicate equality, we check for the
                // metadata returned along with the response from our request to download the resource.
                var downloadResponse = await DownloadResourceAsync(url);
                downloadResponse.EnsureSuccessStatusCode();

                // When the response carries no version header, nothing is written, so an older
                // record stays in place and the next call still sends a HEAD.
                var serverVersionHeaderType = GetFirstAvailableVersionHeaderType(downloadResponse);

                // If there is a version header type available in this response, save it to our
                // information store for the future.
                if (serverVersionHeaderType != WebResourceVersionHeaderType.None)
                {
                    var versionHeaderValue = GetServerWebResourceVersionHeaderValue(downloadResponse, serverVersionHeaderType);
                    await SetWebResourceVersionInfoAsync(userID, url, serverVersionHeaderType, versionHeaderValue, datastore);
                }

                var content = await downloadResponse.Content.ReadAsByteArrayAsync();

                result.Content = content;
                result.Result = GetWebResourceResultType.OK;
            }
            catch (Exception ex)
            {
                result.Result = GetWebResourceResultType.Error;
                result.ErrorMessage = ex.Message;
            }

            return result;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The client is disposed on return; only the headers of this response are used.
        /// </summary>
        private static async Task<HttpResponseMessage> ExecuteWebResourceHeadRequestAsync(string url)
        {
            using (HttpClient client = new HttpClient())
            {
                var headRequest = new HttpRequestMessage(HttpMethod.Head, url);
                return await client.SendAsync(headRequest);
            }
        }

        /// <summary>
        /// Non-success statuses throw here, before the caller's own check.
        /// </summary>
        private static async Task<HttpResponseMessage> DownloadResourceAsync(string url)
        {
            using (HttpClient client = new HttpClient())
            {
                var response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                return response;
            }

        }

        private static async Task<GetWebResourceResultType> CheckForCacheChangeAndUpdateAsync(string userID, string url, HttpResponseMessage serverResponse, WebResourceVersionInfo localVersionInfo, IKeyValueDataStore datastore)
        {
            var serverVersionHeaderValue = GetServerWebResourceVersionHeaderValue(serverResponse, localVersionInfo.VersionHeaderType);

            if (serverVersionHeaderValue != localVersionInfo.VersionHeaderValue)
            {
                await SetWebResourceVersionInfoAsync(userID, url, localVersionInfo.VersionHeaderType, serverVersionHeaderValue, datastore);
                return GetWebResourceResultType.OK;
            }
            else
            {
                return GetWebResourceResultType.Unchanged;
            }
        }

        /// <summary>
        /// Priority runs ETag, then Content-MD5, then Last-Modified; for example, a response with
        /// both ETag and Last-Modified is recorded by its ETag only.
        /// </summary>
        private static WebResourceVersionHeaderType GetFirstAvailableVersionHeaderType(HttpResponseMessage serverResponse)
        {
            var serverProvidedETag = serverResponse.Headers.ETag != null;
            var serverProvidedMD5 = serverResponse.Content?.Headers?.ContentMD5 != null;
            var serverProvidedLastModified = serverResponse.Content?.Headers?.LastModified != null;

            if (serverProvidedETag)
            {
                return WebResourceVersionHeaderType.ETag;
            }
            else if (serverProvidedMD5)
            {
                return WebResourceVersionHeaderType.MD5;
            }
            else if (serverProvidedLastModified)
            {
                return WebResourceVersionHeaderType.LastModified;
            }
            else
            {
                return WebResourceVersionHeaderType.None;
            }
        }

        /// <summary>
        /// Turns each header into a comparable string: the ETag's tag, the MD5 bytes as Base64, and
        /// Last-Modified as a UTC round-trip string.
        /// </summary>
        private static string GetServerWebResourceVersionHeaderValue(HttpResponseMessage response, WebResourceVersionHeaderType headerType)
        {
            switch (headerType)
            {
                case WebResourceVersionHeaderType.ETag:
                    // ETag and MD5 return null when a later response lacks the stored type's
                    // header, so the values differ and the caller downloads again.
                    return response.Headers.ETag?.Tag;
                case WebResourceVersionHeaderType.MD5:
                    return response.Content.Headers.ContentMD5 == null ? null : Convert.ToBase64String(response.Content.Headers.ContentMD5);
                case WebResourceVersionHeaderType.LastModified:
                    var lastModifiedDate = response.Content.Headers.LastModified;

                    if (lastModifiedDate == null)
                    {
                        return null;
                    }

                    // Example: a Last-Modified of 10:00 at +02:00 becomes 08:00 in UTC in "o"
                    // format, so the same instant always yields the same string whatever offset it
                    // was sent with.
                    return lastModifiedDate.Value.ToUniversalTime().ToString("o");
                // The download path never passes None; a stored record holding None would throw
                // here and end the call with an Error result.
                default:
                    throw new ArgumentException("Unsupported header type: " + headerType.ToString());
            }
        }


        /// <summary>
        /// Returns null when no record exists; malformed JSON throws to the caller, which
        /// GetCacheableWebResourceAsync reports as Error.
        /// </summary>
        public static async Task<WebResourceVersionInfo> GetWebResourceVersionInfoAsync(string userID, string url, IKeyValueDataStore datastore)
        {
            var versionInfoKey = string.Format(WEB_RESOURCE_VERSION_INFO_KEY_FORMAT, userID, url.ToLowerInvariant());
            var rawVersionInfo = await datastore.GetValueAsync(versionInfoKey);

            if (rawVersionInfo == null)
            {
                return null;
            }

            return JsonConvert.DeserializeObject<WebResourceVersionInfo>(rawVersionInfo);
        }

        /// <summary>
        /// Overwrites any earlier record for the same user and lowercased URL.
        /// </summary>
        public static async Task SetWebResourceVersionInfoAsync(string userID, string url, WebResourceVersionHeaderType versionHeaderType, string versionHeaderValue, IKeyValueDataStore datastore)
        {
            var newVersionInfo = new WebResourceVersionInfo
            {
                VersionHeaderType = versionHeaderType,
                VersionHeaderValue = versionHeaderValue
            };

            var newVersionInfoSerialized = JsonConvert.SerializeObject(newVersionInfo, SerializationUtilities.GetGlobalJsonSettings(false));
            var versionInfoKey = string.Format(WEB_RESOURCE_VERSION_INFO_KEY_FORMAT, userID, url.ToLowerInvariant());

            await datastore.SetValueAsync(versionInfoKey, newVersionInfoSerialized);
        }

        #endregion
    }
}
