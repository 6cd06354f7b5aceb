// Stand-in for the app's web API server: the article hierarchy, images, article content, sentences
// and audio. Content and audio go only to sessions the access rules allow (paid sets need an
// active subscription).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.StandInServer
{
    public static class ContentEndpoints
    {
        #region Constants

        private static readonly TimeSpan AUDIO_URL_LIFETIME = TimeSpan.FromHours(12);

        #endregion

        public static void Map(IEndpointRouteBuilder app, ServerState state, Catalogue catalogue)
        {
            // Audio file urls handed out, by key: the instance code and when the url stops working.
            var audioKeys = new ConcurrentDictionary<string, Tuple<string, DateTimeOffset>>();

            app.MapMethods("/api/article-hierarchy", new[] { HttpMethods.Get, HttpMethods.Head }, (HttpContext context) =>
            {
                var hierarchy = catalogue.GetHierarchyJsonAndETag(ApiResults.GetBaseUrl(context.Request));
                context.Response.Headers.ETag = hierarchy.Item2;
                return Results.Content(hierarchy.Item1, "application/json; charset=utf-8");
            });
            app.MapGet(Catalogue.SERIES_IMAGE_PATH + "{name}", (string name) => GetImage(catalogue, name));
            app.MapGet(Catalogue.SET_IMAGE_PATH + "{name}", (string name) => GetImage(catalogue, name));

            app.MapGet("/api/articles/{code}/content", (string code, HttpRequest request) =>
                WithAccessibleInstance(state, catalogue, request, code, instance => ApiResults.Success(catalogue.ContentByCode[instance.Code], "Retrieved article content.")));
            app.MapGet("/api/articles/{code}/sentences/{ids}", (string code, string ids, HttpRequest request) =>
                WithAccessibleInstance(state, catalogue, request, code, instance =>
                {
                    var article = catalogue.ContentByCode[instance.Code].ToArticle();
                    var sentences = new List<ArticleSentence>();
                    foreach (var id in ids.Split('-').Distinct())
                    {
                        var sentence = article.GetSentenceAsArticleSentence(id, false);
                        if (sentence != null)
                        {
                            sentence.FullArticleContentChecksum = instance.ContentChecksum;
                            sentences.Add(sentence);
                        }
                    }
                    return ApiResults.Success(sentences, "Retrieved article sentences.");
                }));

            app.MapGet("/api/urls/audio/articles/download/{code}", (string code, HttpRequest request) =>
                WithAccessibleInstance(state, catalogue, request, code, instance => ApiResults.Success(IssueAudioUrl(request, audioKeys, instance), "Retrieved audio url.")));
            app.MapGet("/api/urls/audio/sentences/inline/{code}/{sentenceID}", (string code, string sentenceID, HttpRequest request) =>
                WithAccessibleInstance(state, catalogue, request, code, instance =>
                {
                    var clip = GetSentenceClip(request, audioKeys, catalogue, instance, sentenceID);
                    if (clip == null)
                    {
                        return ApiResults.Failure("The sentence was not found.");
                    }
                    var fragment = "#t=" + clip.StartTime.ToString(CultureInfo.InvariantCulture) + (clip.EndTime < 0 ? "" : "," + clip.EndTime.ToString(CultureInfo.InvariantCulture));
                    return ApiResults.Success(clip.Url + fragment, "Retrieved audio url.");
                }));
            app.MapGet("/api/audio-clips/sentences/inline/{code}/{sentenceID}", (string code, string sentenceID, HttpRequest request) =>
                WithAccessibleInstance(state, catalogue, request, code, instance =>
                {
                    var clip = GetSentenceClip(request, audioKeys, catalogue, instance, sentenceID);
                    return clip == null ? ApiResults.Failure("The sentence was not found.") : ApiResults.Success(clip, "Retrieved audio clip.");
                }));
            app.MapGet("/audio/{key}/{filename}", (string key, string filename) =>
            {
                if (!audioKeys.TryGetValue(key, out var issued) || issued.Item2 <= DateTimeOffset.UtcNow
                    || catalogue.InstancesByCode[issued.Item1].AudioFilename != filename)
                {
                    return Results.StatusCode(StatusCodes.Status403Forbidden);
                }
                return Results.Bytes(catalogue.AudioByFilename[filename], "audio/wav");
            });
        }

        private static IResult GetImage(Catalogue catalogue, string name)
        {
            return catalogue.ImagesByName.TryGetValue(name, out var bytes) ? Results.Bytes(bytes, "image/svg+xml") : Results.NotFound();
        }

        /// <summary>Runs the action when the caller's session (or none) may open the instance.</summary>
        private static IResult WithAccessibleInstance(ServerState state, Catalogue catalogue, HttpRequest request, string code, Func<ArticleInstance, IResult> action)
        {
            if (!catalogue.InstancesByCode.TryGetValue(code, out var instance))
            {
                return ApiResults.Failure("The article was not found.");
            }
            if (!instance.IsAccessibleForUser(ApiResults.GetUserSession(request, state)))
            {
                return ApiResults.Failure("This article is available to subscribers only.");
            }
            return action(instance);
        }

        /// <summary>A url of the instance's audio file that works without a session for a while.</summary>
        private static string IssueAudioUrl(HttpRequest request, ConcurrentDictionary<string, Tuple<string, DateTimeOffset>> audioKeys, ArticleInstance instance)
        {
            var key = ServerState.NewToken();
            audioKeys[key] = Tuple.Create(instance.Code, DateTimeOffset.UtcNow.Add(AUDIO_URL_LIFETIME));
            return $"{ApiResults.GetBaseUrl(request)}/audio/{key}/{instance.AudioFilename}";
        }

        /// <summary>The sentence's stretch of the audio (of the base instance when cross-linked).</summary>
        private static AudioClip GetSentenceClip(HttpRequest request, ConcurrentDictionary<string, Tuple<string, DateTimeOffset>> audioKeys, Catalogue catalogue, ArticleInstance instance, string sentenceID)
        {
            if (instance.IsAudioCrossLinked)
            {
                instance = catalogue.InstancesByCode[instance.AudioCrossLinkedBaseInstanceCode];
            }
            var sentence = catalogue.ContentByCode[instance.Code].ToArticle().GetSentenceAsArticleSentence(sentenceID, false);
            if (sentence == null)
            {
                return null;
            }
            return new AudioClip { Url = IssueAudioUrl(request, audioKeys, instance), StartTime = sentence.AudioStartTime, EndTime = sentence.AudioEndTime };
        }
    }
}
