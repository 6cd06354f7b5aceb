/*
 * Answers simulated GET requests for a sentence's audio clip, giving the audio file location plus
 * the sentence's start and end times. ProcessAsync parses the path and hands sentence requests to
 * GetSentenceAudioClipAsync. That method follows an audio cross-link to the base article instance,
 * prefers the local audio file with stored sentence timing, and falls back to asking the server
 * for the clip. Failures, including exceptions, come back as unsuccessful results with a message
 * instead of being thrown.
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
    public class AudioClipsController : ISimulatedApiController
    {
        /// <summary>
        /// Both identifier segments are required and a trailing slash is optional. For
        /// "/api/audio-clips/sentences/inline/a1/s7", the groups are "sentences", "inline", "a1"
        /// and "s7".
        /// </summary>
        private Regex pathRegex = new Regex("/api/audio-clips/(articles|sentences)/(inline|download)/([^/]+)/([^/]+)/?", RegexOptions.IgnoreCase);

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
                    var action = match.Groups[2].Value;
                    var identifier = match.Groups[3].Value;
                    var sentenceIdentifier = match.Groups[4].Value;

                    // "articles" matches the pattern, but only sentence clips are served, so it
                    // ends in the unrecognized-category result.
                    if (resource == "sentences")
                    {
                        return await this.GetSentenceAudioClipAsync(identifier, sentenceIdentifier);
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
        /// Gets a <see cref="WebApiResult<AudioClip>"/> for the specified article code and sentence ID
        /// </summary>
        /// <param name="articleCode">The article code.</param>
        /// <param name="sentenceID">The sentence ID.</param>
        /// <returns>A <see cref="WebApiResult<AudioClip>"/> with details about the sought <see cref="AudioClip"/>.</returns>
        public async Task<WebApiResult<AudioClip>> GetSentenceAudioClipAsync(string articleCode, string sentenceID)
        {
            try
            {
                var instance = await SatoriReaderEngine.Current.ArticleHierarchy.GetArticleInstanceAsync(articleCode);

                // A cross-linked instance uses another instance's audio. The base instance
                // replaces it, so the file lookup, the sentence lookup and the server request all
                // use the base code.
                if (instance.IsAudioCrossLinked)
                {
                    instance = await SatoriReaderEngine.Current.ArticleHierarchy.GetArticleInstanceAsync(instance.AudioCrossLinkedBaseInstanceCode);
                }

                // Check if local audio exists
                var engine = SatoriReaderEngine.Current;
                var exists = await engine.FileManager.FileExistsAsync(instance.AudioFilename, new[] { Constants.Directories.AUDIO_DIRECTORY_NAME });
                var articleSentence = await engine.DataStore.ArticleData.GetArticleSentenceAsync(instance.Code, sentenceID);

                AudioClip clip = null;

                // A local clip needs both the audio file and the sentence's timing. If either is
                // missing, the server is asked instead.
                if (exists && articleSentence != null)
                {
                    var url = await engine.FileManager.GetPathAsync(instance.AudioFilename, new[] { Constants.Directories.AUDIO_DIRECTORY_NAME });

                    clip = new AudioClip()
                    {
                        Url = url,
                        StartTime = articleSentence.AudioStartTime,
                        EndTime = articleSentence.AudioEndTime
                    };
                }
                else
                {
                    // Audio not available locally, so download it
                    var sentenceClipResult = JsonConvert.DeserializeObject<WebApiResult<AudioClip>>(await NetworkUtilities.ApiGetAsync
                        (NetworkUtilities.GetFullyQualifiedSatoriReaderUrl($"/api/audio-clips/sentences/inline/{instance.Code}/{sentenceID}"),
                        SatoriReaderEngine.Current.UserManager.CurrentUserSession.Token));

                    // The server is queried with the base instance's code and the session token. A
                    // failed server result leaves clip null, which produces the failure below.
                    if (sentenceClipResult.Success)
                    {
                        clip = sentenceClipResult.Result;
                    }
                }

                if (clip == null)
                {
                    return new WebApiResult<AudioClip>()
                    {
                        Success = false,
                        Message = "Could not retrieve audio clip data."
                    };
                }

                return new WebApiResult<AudioClip>()
                {
                    Success = true,
                    Message = "Successfully retrieved audio clip data.",
                    Result = clip
                };
            }
            catch (Exception exc)
            {
                // Any exception from the lookups or the request becomes a failure whose message
                // includes the exception text.
                return new WebApiResult<AudioClip>()
                {
                    Success = false,
                    Message = "Could not retrieve audio clip: " + exc.Message
                };
            }
        }

        #endregion
    }
}
