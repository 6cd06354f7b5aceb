// Stand-in for the three kanji-knowledge services the importers call (WaniKani API v2, Kanshudo,
// NativShark), each under its own path prefix on the stand-in server and each answering for the
// keys and known kanji it holds in data/kanji-services.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;

namespace QuaviLio.SatoriReader.StandInServer
{
    public class KanjiServiceData
    {
        public class WaniKaniSubject
        {
            public int ID { get; set; }
            public int Level { get; set; }
            public string Characters { get; set; }
        }

        public class WaniKaniAssignment
        {
            public int SubjectID { get; set; }
            public int SrsStage { get; set; }
        }

        public class KanjiMastery
        {
            public string Char { get; set; }
            public int Mastery { get; set; }
        }

        public class WaniKaniData
        {
            public List<WaniKaniSubject> Subjects { get; set; }
            public Dictionary<string, List<WaniKaniAssignment>> AssignmentsByKey { get; set; }
        }

        public class MasteryData
        {
            public Dictionary<string, List<KanjiMastery>> MasteryByKey { get; set; }
        }

        public WaniKaniData WaniKani { get; set; }
        public MasteryData Kanshudo { get; set; }
        public MasteryData NativShark { get; set; }

        public static KanjiServiceData Load(string dataDirectory)
        {
            return JsonConvert.DeserializeObject<KanjiServiceData>(File.ReadAllText(Path.Combine(dataDirectory, "kanji-services.json")));
        }
    }

    public static class KanjiServiceEndpoints
    {
        #region Constants

        public static readonly string WANIKANI_PATH_PREFIX = "/wanikani/v2";
        public static readonly string KANSHUDO_PATH_PREFIX = "/kanshudo/api";
        public static readonly string NATIVSHARK_PATH_PREFIX = "/nativshark/api";
        /// <summary>Small, so that the sample data spans several pages.</summary>
        private static readonly int WANIKANI_PER_PAGE = 2;
        /// <summary>Assignment ids are the subject id plus this.</summary>
        private static readonly int WANIKANI_ASSIGNMENT_ID_OFFSET = 100000;

        #endregion

        public static void Map(IEndpointRouteBuilder app, KanjiServiceData data)
        {
            app.MapGet(WANIKANI_PATH_PREFIX + "/assignments", (HttpRequest request) =>
            {
                var key = GetBearerKey(request);
                if (key == null || !data.WaniKani.AssignmentsByKey.TryGetValue(key, out var assignments))
                {
                    return Unauthorized();
                }
                // Only the srs_stages and subject_types filters are read here, and a subject_types
                // list without "kanji" gives an empty collection; WaniKani's other assignment
                // filters, such as subject_ids or updated_after, are ignored and every assignment
                // of the key is returned.
                var stages = ParseNumbers(request.Query["srs_stages"]);
                var selected = assignments
                    .Where(a => stages == null || stages.Contains(a.SrsStage))
                    .Where(a => request.Query["subject_types"].Count == 0 || request.Query["subject_types"].ToString().Split(',').Contains("kanji"))
                    .Select(a => Tuple.Create(a.SubjectID + WANIKANI_ASSIGNMENT_ID_OFFSET, (object)new
                    {
                        subject_id = a.SubjectID,
                        subject_type = "kanji",
                        srs_stage = a.SrsStage,
                        passed = a.SrsStage >= 5
                    }));
                return WaniKaniCollection(request, "assignment", selected);
            });
            app.MapGet(WANIKANI_PATH_PREFIX + "/subjects", (HttpRequest request) =>
            {
                if (GetBearerKey(request) == null || !data.WaniKani.AssignmentsByKey.ContainsKey(GetBearerKey(request)))
                {
                    return Unauthorized();
                }
                // Every subject here is a kanji and only the levels filter is read, whereas
                // WaniKani also returns radicals and vocabulary and takes filters such as types
                // and ids.
                var levels = ParseNumbers(request.Query["levels"]);
                var selected = data.WaniKani.Subjects
                    .Where(s => levels == null || levels.Contains(s.Level))
                    .Select(s => Tuple.Create(s.ID, (object)new { level = s.Level, characters = s.Characters }));
                return WaniKaniCollection(request, "kanji", selected);
            });

            app.MapGet(KANSHUDO_PATH_PREFIX + "/kanjimastery/{key}", (string key) =>
                data.Kanshudo.MasteryByKey.TryGetValue(key, out var mastery)
                    ? Json(new { result = 1, kanjiMastery = mastery.Select(m => new { @char = m.Char, mastery = m.Mastery }) })
                    : Json(new { result = 0 }));
            app.MapGet(NATIVSHARK_PATH_PREFIX + "/kanji-mastery/{key}", (string key) =>
                data.NativShark.MasteryByKey.TryGetValue(key, out var mastery)
                    ? Json(new { success = true, items = mastery.Select(m => new { @char = m.Char, mastery = m.Mastery }) })
                    : Json(new { success = false, errorMessage = "The access token was not recognised." }));
        }

        /// <summary>
        /// One page of resources (ordered by id, after page_after_id) with the url of the next page,
        /// or null on the last.
        /// </summary>
        private static IResult WaniKaniCollection(HttpRequest request, string objectName, IEnumerable<Tuple<int, object>> resources)
        {
            var afterID = int.TryParse(request.Query["page_after_id"], out var parsed) ? parsed : 0;
            var remaining = resources.OrderBy(r => r.Item1).Where(r => r.Item1 > afterID).ToList();
            // A page holds two resources here, where WaniKani gives 500 assignments or 1000
            // subjects per page.
            var page = remaining.Take(WANIKANI_PER_PAGE).ToList();
            string nextUrl = null;
            if (remaining.Count > page.Count)
            {
                var query = request.Query.Where(q => q.Key != "page_after_id").Select(q => q.Key + "=" + q.Value).Append("page_after_id=" + page.Last().Item1);
                nextUrl = ApiResults.GetBaseUrl(request) + request.Path + "?" + string.Join("&", query);
            }
            var collectionUrl = request.GetDisplayUrl();
            // previous_url is always null and data_updated_at is the current time, whereas
            // WaniKani links the previous page on every page after the first and gives the time
            // the most recently updated resource in the collection changed.
            return Json(new
            {
                @object = "collection",
                url = collectionUrl,
                pages = new { per_page = WANIKANI_PER_PAGE, previous_url = (string)null, next_url = nextUrl },
                total_count = resources.Count(),
                data_updated_at = DateTimeOffset.UtcNow,
                data = page.Select(r => new { id = r.Item1, @object = objectName, url = ApiResults.GetBaseUrl(request) + request.Path + "/" + r.Item1, data_updated_at = DateTimeOffset.UtcNow, data = r.Item2 })
            });
        }

        /// <summary>The key of an "Authorization: Bearer KEY" header, or null.</summary>
        private static string GetBearerKey(HttpRequest request)
        {
            string header = request.Headers.Authorization;
            return header != null && header.StartsWith("Bearer ") ? header.Substring("Bearer ".Length).Trim() : null;
        }

        /// <summary>"6,7,8" as numbers; null when the filter is absent.</summary>
        private static HashSet<int> ParseNumbers(string commaSeparated)
        {
            return string.IsNullOrEmpty(commaSeparated) ? null : commaSeparated.Split(',').Select(int.Parse).ToHashSet();
        }

        private static IResult Unauthorized()
        {
            return Json(new { error = "Unauthorized. Nice try.", code = 401 }, StatusCodes.Status401Unauthorized);
        }

        private static IResult Json(object value, int statusCode = StatusCodes.Status200OK)
        {
            return Results.Content(JsonConvert.SerializeObject(value), "application/json; charset=utf-8", null, statusCode);
        }
    }
}
