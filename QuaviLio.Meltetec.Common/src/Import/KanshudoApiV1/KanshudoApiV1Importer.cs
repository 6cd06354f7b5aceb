/*
 * Fetches a user's kanji-mastery list from a remote JSON API and returns the kanji at or above a
 * mastery level as one concatenated string. GetKnownKanjiAsync builds the URL from a base prefix
 * and the API key, downloads the body with the instance's HttpClient, deserializes it into the
 * private nested classes, then filters. The prefix comes from an environment variable on every
 * call, so setting it redirects requests without creating a new importer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;

namespace QuaviLio.Meltetec.Common.Import.KanshudoApiV1
{
    public class KanshudoApiV1Importer
    {
        private HttpClient client;

        private const string KANSHUDO_API_ENDPOINT_FORMAT_STRING = "{0}/kanjimastery/{1}";
        private const string KANSHUDO_API_URL_PREFIX = "https://www.kanshudo.com/api";
        // Environment variable that, when set, replaces KANSHUDO_API_URL_PREFIX (e.g. a server on this machine).
        private const string KANSHUDO_API_URL_PREFIX_VARIABLE = "KANSHUDO_API_URL_PREFIX";

        public KanshudoApiV1Importer()
        {
            client = new HttpClient();
        }

        public async Task<string> GetKnownKanjiAsync(string apiKey, int masteryLevelFilter)
        {
            var url = string.Format(KANSHUDO_API_ENDPOINT_FORMAT_STRING, Environment.GetEnvironmentVariable(KANSHUDO_API_URL_PREFIX_VARIABLE) ?? KANSHUDO_API_URL_PREFIX, apiKey);
            var responseBody = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<KanshdoKanjiMasterySet>(responseBody);
            var knownKanji = new List<string>();

            // Any Result other than 1 counts as failure; a body without the field deserializes to
            // 0 and also throws.
            if (response.Result != 1)
            {
                throw new Exception("An error occurred while retrieving your kanji data. Is your API key correct?");
            }

            if (response.KanjiMastery != null)
            {
                foreach (var item in response.KanjiMastery)
                {
                    if (item.Mastery >= masteryLevelFilter)
                    {
                        knownKanji.Add(item.Char);
                    }
                }
            }

            // Joins with no separator, e.g. 日 (mastery 2), 本 (4) and 語 (5) with filter 4 give
            // "本語"; a null list or no matches give an empty string.
            return String.Join(null, knownKanji);
        }

        private class KanshdoKanjiMasterySet
        {
            public int Result { get; set; }
            public List<KanshudoKanjiMasteryItem> KanjiMastery { get; set; }
        }

        private class KanshudoKanjiMasteryItem
        {
            public string Char { get; set; }
            public int Mastery { get; set; }
        }
    }
}
