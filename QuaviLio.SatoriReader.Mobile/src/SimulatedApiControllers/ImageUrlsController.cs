/*
 * Answers simulated GET requests for an article set's image by making sure the image is stored
 * locally and returning its local path. ProcessAsync takes the set code from the path.
 * GetArticleSetImageAsync looks up the set, triggers the download if the image is missing, and
 * builds the path from the set's image name in the images directory.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common.Api.Models;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    public class ImageUrlsController : ISimulatedApiController
    {
        /// <summary>
        /// The pattern is unanchored, and the set code is the segment after "set/" up to the next
        /// slash.
        /// </summary>
        private Regex pathRegex = new Regex("/api/urls/images/set/([^/]+)", RegexOptions.IgnoreCase);

        public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
        {
            if (verb.ToLowerInvariant() == "get")
            {
                var match = this.pathRegex.Match(path);

                if (match.Success)
                {
                    var setCode = match.Groups[1].Value;
                    return await this.GetArticleSetImageAsync(setCode);
                }
            }

            return new WebApiResult() { Success = false, Message = "The request was not formed correctly." };
        }

        #region Methods

        /// <summary>
        /// Gets an article set image URL using the specified article set code.
        /// </summary>
        public async Task<WebApiResult<string>> GetArticleSetImageAsync(string setCode)
        {
            try
            {
                System.Console.WriteLine("Getting article image for set code: {0}", setCode);
                var set = SatoriReaderEngine.Current.ArticleHierarchy
                    .GetArticleSet(setCode);

                var engine = SatoriReaderEngine.Current;
                // The download is awaited before the path is built, so the returned path refers to
                // the image after any download has finished.
                await engine.ArticleHierarchy
                    .DownloadArticleSetImageIfNotPresent(setCode);

                string imageUrl = await engine.FileManager.GetPathAsync(set.ImageName, new[] { Constants.Directories.IMAGES_DIRECTORY_NAME });

                return new WebApiResult<string>()
                {
                    Message = "Successfully retrieved article set image URL.",
                    Result = imageUrl,
                    Success = true
                };
            }
            catch
            {
                // Any exception in the lookup, download or path building returns a failure with a
                // null Result.
                return new WebApiResult<string>()
                {
                    Message = "Could not retrieve the article set image URL.",
                    Result = null,
                    Success = false
                };
            }
        }

        #endregion
    }
}
