/*
 * Builds a string of the kanji a WaniKani user has reached a given SRS stage on, using two paged
 * WaniKani API v2 queries made with the user's token. GetKnownKanjiAsync opens one HttpClient that
 * carries a bearer header. It collects the subject IDs of the user's kanji assignments at or above
 * the threshold, then every kanji subject on levels 1 to 60, and keeps the characters of subjects
 * whose ID is among those assignments. Both fetch helpers follow each response's next-page URL
 * recursively and append later pages after earlier ones.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaviLio.Meltetec.Common.Import.WaniKaniApiV2
{
    public class WaniKaniApiV2Importer
    {
        private const string WANIKANI_API_URL_PREFIX = "https://api.wanikani.com/v2";
        // Environment variable that, when set, replaces WANIKANI_API_URL_PREFIX (e.g. a server on this machine).
        private const string WANIKANI_API_URL_PREFIX_VARIABLE = "WANIKANI_API_URL_PREFIX";

        public async Task<string> GetKnownKanjiAsync(string apiToken, int srsStageThreshold)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // Set on the default headers so that every request through this client carries
                    // the token, including the follow-up page requests.
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + apiToken);

                    List<int> subjectIDsBySrsStage = await WaniKaniApiV2Importer.GetKanjiSubjectIDsBySrsStageAsync(client, srsStageThreshold);
                    List<WaniKaniResource<WaniKaniKanjiSubject>> allSubjects = await WaniKaniApiV2Importer.GetKanjiSubjectsAsync(client);
                    // Keys and values are both the subject ID, and only lookups are used.
                    // ToDictionary throws on a repeated ID, which the catch below turns into the
                    // generic error.
                    Dictionary<int, int> knownIDs = subjectIDsBySrsStage.ToDictionary(i => i);

                    // Characters come out in the order of the subject pages, not in the order of
                    // the assignments.
                    IEnumerable<string> knownCharacters = from i in allSubjects where knownIDs.ContainsKey(i.ID) select i.Data.Characters;

                    string known = "";
                    // Aggregate with no seed throws on an empty sequence, so the count check
                    // leaves an empty string when nothing matches. Two matches with characters X
                    // and Y give XY.
                    if (knownCharacters.Count() > 0) known = knownCharacters.Aggregate((sofar, item) => sofar + item);

                    return known;
                }
            }
            catch
            {
                // Any exception from the requests, deserialization or lookups is replaced by this
                // one message, and the original exception is not passed on.
                throw new Exception("An error occurred while retrieving your kanji data. Is your API token correct?");
            }
        }

        private static async Task<List<int>> GetKanjiSubjectIDsBySrsStageAsync(HttpClient client, int srsStageThreshold, string continuationUrl = null)
        {
            if (continuationUrl == null)
            {
                int highestStage = 9;

                // E.g., if srsStageThreshold == 6, we want to find stages 6 (guru), 7 (master), 8 (enlightened), 9 (burned).
                string srsStagesCommaSeparated = srsStageThreshold.ToString();
                // A threshold of 9 skips the loop and gives just "9"; a threshold above 9 gives
                // only that number.
                for (int stage = srsStageThreshold + 1; stage <= highestStage; stage++)
                {
                    srsStagesCommaSeparated += ",";
                    srsStagesCommaSeparated += stage.ToString();
                }

                // The environment override governs only this first request; later pages go to
                // whatever next URL the server returns.
                continuationUrl = (Environment.GetEnvironmentVariable(WANIKANI_API_URL_PREFIX_VARIABLE) ?? WANIKANI_API_URL_PREFIX) + "/assignments?subject_types=kanji&srs_stages=" + srsStagesCommaSeparated;
            }
                
            // The status code is not examined, and whatever body comes back is deserialized.
            HttpResponseMessage response = await client.GetAsync(continuationUrl);
            string json = await response.Content.ReadAsStringAsync();

            WaniKaniCollection<WaniKaniResource<WaniKaniAssignment>> collection = JsonConvert.DeserializeObject<WaniKaniCollection<WaniKaniResource<WaniKaniAssignment>>>(json);
            List<WaniKaniResource<WaniKaniAssignment>> assignments = collection.Data;
            List<int> ids = assignments.Select(i => i.Data.SubjectID).ToList();

            // Each further page costs one more recursive call, so pages are fetched one after
            // another and the IDs stay in page order.
            if (collection.Pages.NextUrl != null)
            {
                List<int> nextIDs = await WaniKaniApiV2Importer.GetKanjiSubjectIDsBySrsStageAsync(client, srsStageThreshold, collection.Pages.NextUrl);
                ids.AddRange(nextIDs);
            }

            return ids;
        }

        private static async Task<List<WaniKaniResource<WaniKaniKanjiSubject>>> GetKanjiSubjectsAsync(HttpClient client, string continuationUrl = null)
        {
            if (continuationUrl == null)
            {
                int highestLevel = 60;
                string levelsCommaSeparated = "";
                for (int level = 1; level <= highestLevel; level++)
                {
                    // Skips the comma before the first entry, giving "1,2,...,60".
                    if (levelsCommaSeparated.Length > 0) levelsCommaSeparated += ",";
                    levelsCommaSeparated += level.ToString();
                }

                continuationUrl = (Environment.GetEnvironmentVariable(WANIKANI_API_URL_PREFIX_VARIABLE) ?? WANIKANI_API_URL_PREFIX) + "/subjects?types=kanji&levels=" + levelsCommaSeparated;
            }

            HttpResponseMessage response = await client.GetAsync(continuationUrl);
            string json = await response.Content.ReadAsStringAsync();

            WaniKaniCollection<WaniKaniResource<WaniKaniKanjiSubject>> collection = JsonConvert.DeserializeObject<WaniKaniCollection<WaniKaniResource<WaniKaniKanjiSubject>>>(json);
            List<WaniKaniResource<WaniKaniKanjiSubject>> subjects = collection.Data;
            
            // Uses the same paging as the assignment query, so later subjects are appended after
            // this page's subjects.
            if (collection.Pages.NextUrl != null)
            {
                List<WaniKaniResource<WaniKaniKanjiSubject>> nextSubjects = await WaniKaniApiV2Importer.GetKanjiSubjectsAsync(client, collection.Pages.NextUrl);
                subjects.AddRange(nextSubjects);
            }

            return subjects;
        }
    }
}
