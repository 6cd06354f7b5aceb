/*
 * Answers simulated GET requests for audio URLs, returning a local file path when the audio is on
 * the device. Article requests make sure the article's audio file is downloaded and then return
 * its local path. Sentence requests return the local article audio path if present and otherwise
 * pass the server's URL through. ProcessAsync parses the path and chooses between the two, and
 * each method turns any exception into an unsuccessful result.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using Newtonsoft.Json;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    public class AudioUrlsController : ISimulatedApiController
    {
        /// <summary>
        /// The sentence segment is optional: group 4 is the whole "/id" part and group 5 is the id
        /// alone. "/api/urls/audio/articles/inline/a1" matches with no sentence, and
        /// ".../sentences/inline/a1/s7" gives "s7" in group 5.
        /// </summary>
        private Regex pathRegex = new Regex("/api/urls/audio/(articles|sentences)/(inline|download)/([^/]+)(/([^/]+))?", RegexOptions.IgnoreCase);

        public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
        {
            // Non-GET verbs and unmatched paths both fall through to the malformed-request result
            // at the end.
            if (verb.ToLowerInvariant() == "get")
            {
                var match = this.pathRegex.Match(path);

                if (match.Success)
                {
                    var resource = match.Groups[1].Value;
                    string playbackType = match.Groups[2].Value;
                    var identifier = match.Groups[3].Value;
                    var sentenceIdentifier = match.Groups[5].Value;

                    if (resource == "articles")
                    {
                        return await this.GetArticleAudioAsync(playbackType, identifier);
                    }
                    else if (resource == "sentences")
                    {
                        return await this.GetSentenceAudioAsync(identifier, sentenceIdentifier);
                    }
                    else
                    {
                        return new WebApiResult()
                        {
                            Success = false,
                            Message = $"Unrecognized category: {resource}"
                        };
                    }
                }
            }

            return new WebApiResult() { Success = false, Message = "The request was not formed correctly." };
        }

        #region Methods

        /// <summary>
        /// Gets a <see cref="WebApiResult<string>"/> with the URL for the audio of the specified article, if available
        /// </summary>
        /// <param name="playbackType">The playback type.</param>
        /// <param name="articleCode">The code of the article.</param>
        /// <returns>A <see cref="WebApiResult<string>"/> with the URL for the article's audio file if available.</returns>
        public async Task<WebApiResult<string>> GetArticleAudioAsync(string playbackType, string articleCode)
        {
            try
            {
                var instance = await SatoriReaderEngine.Current.ArticleHierarchy.GetArticleInstanceAsync(articleCode);

                var engine = SatoriReaderEngine.Current;
                var exists = await engine.FileManager.FileExistsAsync(instance.AudioFilename, new[] { Constants.Directories.AUDIO_DIRECTORY_NAME });
                string url = null;

                // When the file is missing, it is downloaded first with the session token, or null
                // when no one is logged in. The path is then built the same way whether or not a
                // download took place.
                if (!exists)
                {
                    await engine.ArticleHierarchy.DownloadArticleInstanceAudioIfNotPresentAsync(articleCode, engine.UserManager?.CurrentUserSession?.Token);
                }

                // The path is built from the audio filename and the audio directory. Any exception
                // in the lookup, download or path building gives the failure result below.
                url = await engine.FileManager.GetPathAsync(instance.AudioFilename, new[] { Constants.Directories.AUDIO_DIRECTORY_NAME });

                return new WebApiResult<string>()
                {
                    Message = "Successfully retrieved audio URL.",
                    Result = url,
                    Success = true
                };
            }
            catch
            {
                return new WebApiResult<string>()
                {
                    Message = "Could not retrieve the audio URL.",
                    Result = null,
                    Success = false
                };
            }
        }

        public async Task<WebApiResult<string>> GetSentenceAudioAsync(string articleCode, string sentenceID)
        {
            try
            {
                var instance = await SatoriReaderEngine.Current.ArticleHierarchy.GetArticleInstanceAsync(articleCode);

                // Check if local audio exists
                var engine = SatoriReaderEngine.Current;
                var exists = await engine.FileManager.FileExistsAsync(instance.AudioFilename, new[] { Constants.Directories.AUDIO_DIRECTORY_NAME });
                string url = null;

                // The local branch returns the path of the article's audio file itself, and the
                // sentence ID is used only when asking the server.
                if (exists)
                {
                    url = await engine.FileManager.GetPathAsync(instance.AudioFilename, new[] { Constants.Directories.AUDIO_DIRECTORY_NAME });
                }
                else
                {
                    // Audio not available locally, so download it
                    var articleAudioResult = JsonConvert.DeserializeObject<WebApiResult<string>>(await NetworkUtilities.ApiGetAsync
                        (NetworkUtilities.GetFullyQualifiedSatoriReaderUrl($"/api/urls/audio/sentences/inline/{articleCode}/{sentenceID}"),
                        SatoriReaderEngine.Current.UserManager.CurrentUserSession.Token));

                    // A failed server answer leaves url null, which the check below turns into a
                    // failure.
                    if (articleAudioResult.Success)
                    {
                        url = articleAudioResult.Result;
                    }
                }

                if (url == null)
                {
                    return new WebApiResult<string>()
                    {
                        Success = false,
                        Message = "Could not retrieve audio URL."
                    };
                }

                return new WebApiResult<string>()
                {
                    Success = true,
                    Message = "Successfully retrieved audio URL.",
                    Result = url
                };
            }
            catch (Exception exc)
            {
                // Any exception becomes a failure with the exception text appended.
                return new WebApiResult<string>()
                {
                    Success = false,
                    Message = "Could not retrieve audio URL: " + exc.Message
                };
            }
        }

        #endregion
    }
}
