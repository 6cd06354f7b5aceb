/*
 * Reads a user's kanji list from a remote service's v1 kanji endpoint and returns the kanji whose
 * spaced-repetition stage meets a threshold, concatenated into one string. The API key is placed
 * directly in the URL path. The JSON body maps onto private nested classes whose JsonProperty
 * names follow the service's snake_case fields. An Error object in the body becomes an exception
 * carrying the service's message; otherwise each listed kanji is checked against the threshold.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaviLio.Meltetec.Common.Import.WaniKaniApiV1
{
    public class WaniKaniApiV1Importer
    {
        private HttpClient client;

        // for API v1, AKA the old API
        private const string WANIKANI_API_ENDPOINT_FORMAT_STRING = "https://www.wanikani.com/api/user/{0}/kanji";

        public WaniKaniApiV1Importer()
        {
            client = new HttpClient();
        }

        public async Task<string> GetKnownKanjiAsync(string apiKey, int srsStageThreshold)
        {
            var url = string.Format(WANIKANI_API_ENDPOINT_FORMAT_STRING, apiKey);
            var responseBody = await client.GetStringAsync(url);

            var response = JsonConvert.DeserializeObject<WaniKaniKanjiListResult>(responseBody);
            // The error check runs before the kanji list is read, so an error body never reaches
            // the loop.
            if (response.Error != null)
            {
                throw new Exception("WaniKani returned the following error: " + response.Error.Message);
            }

            var knownKanji = new List<string>();
            foreach (var kanji in response.Kanji)
            {
                // Kanji without a user_specific block are skipped, so they never count as known.
                // The threshold is inclusive: 5 keeps SrsNumeric 5 and 8 but not 4.
                if (kanji.UserSpecific != null && kanji.UserSpecific.SrsNumeric >= srsStageThreshold)
                {
                    knownKanji.Add(kanji.Character);
                }
            }

            // There is no separator, so 日 and 本 become "日本"; when no kanji qualify the result is
            // an empty string.
            return String.Join(null, knownKanji);
        }

        private class WaniKaniKanjiListResult
        {
            [JsonProperty("user_information")] public WaniKaniUserInformation UserInformation { get; set; }
            [JsonProperty("requested_information")] public List<WaniKaniKanjiItem> Kanji { get; set; }
            public WaniKaniError Error { get; set; }
        }

        private class WaniKaniUserInformation
        {
            public string Username { get; set; }
            public int Level { get; set; }
        }

        private class WaniKaniKanjiItem
        {
            public string Character { get; set; }
            public int Level { get; set; }
            [JsonProperty("user_specific")] public WaniKaniUserSpecific UserSpecific { get; set; }
        }

        private class WaniKaniUserSpecific
        {
            public string Srs { get; set; }
            [JsonProperty("srs_numeric")] public int SrsNumeric { get; set; }
        }

        private class WaniKaniError
        {
            public string Code { get; set; }
            public string Message { get; set; }
        }
    }
}
