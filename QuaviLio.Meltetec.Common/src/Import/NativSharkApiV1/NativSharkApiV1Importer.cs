/*
 * Fetches a user's kanji-mastery list from a remote JSON API, keyed by an access token, and
 * returns the kanji whose mastery meets a threshold as one concatenated string. The base URL
 * prefix comes from an environment variable when it is set, otherwise from the built-in constant,
 * and it is read again on each call. The request, the parse and the filter all run inside one try
 * block. As a result, every failure reaches the caller as the same generic exception, whether it
 * comes from the network, the JSON or an error the service reports.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using System.Linq;

namespace QuaviLio.Meltetec.Common.Import.NativSharkApiV1
{
    public class NativSharkApiV1Importer
    {
        private HttpClient client;

        private const string NATIVSHARK_API_ENDPOINT_FORMAT_STRING = "{0}/kanji-mastery/{1}";
        private const string NATIVSHARK_API_URL_PREFIX = "https://satori-integration.nativapi.com/api";
        // Environment variable that, when set, replaces NATIVSHARK_API_URL_PREFIX (e.g. a server on this machine).
        private const string NATIVSHARK_API_URL_PREFIX_VARIABLE = "NATIVSHARK_API_URL_PREFIX";

        public NativSharkApiV1Importer()
        {
            client = new HttpClient();
        }

        public async Task<string> GetKnownKanjiAsync(string apiKey, int masteryLevelFilter)
        {
            try
            {
                var url = string.Format(NATIVSHARK_API_ENDPOINT_FORMAT_STRING, Environment.GetEnvironmentVariable(NATIVSHARK_API_URL_PREFIX_VARIABLE) ?? NATIVSHARK_API_URL_PREFIX, apiKey);
                var responseBody = await client.GetStringAsync(url);

                var response = JsonConvert.DeserializeObject<NativSharkKanjiMasterySet>(responseBody);
                var knownKanji = new List<string>();

                // A false Success, which is also the default when the field is absent, logs the
                // service's ErrorMessage to the console. The exception thrown here is replaced by
                // the one in the catch below, so that message appears only on the console.
                if (!response.Success)
                {
                    Console.WriteLine("Error while retrieving known kanji from NativShark: " + response.ErrorMessage);
                    throw new Exception();
                }

                if (response.Items != null)
                {
                    foreach (var item in response.Items)
                    {
                        // The threshold is inclusive: a filter of 3 keeps mastery 3 and 5 and
                        // drops 2. Kept characters are joined with no separator.
                        if (item.Mastery >= masteryLevelFilter)
                        {
                            knownKanji.Add(item.Char);
                        }
                    }
                }

                return String.Join(null, knownKanji);
            }
            catch
            {
                throw new Exception("An error occurred while retrieving your kanji data. Is your Access Token correct?");
            }
        }

        private class NativSharkKanjiMasterySet
        {
            public bool Success { get; set; }
            public string ErrorMessage { get; set; }
            public List<NativSharkKanjiMasteryItem> Items { get; set; }
        }

        private class NativSharkKanjiMasteryItem
        {
            public string Char { get; set; }
            public int Mastery { get; set; }
        }
    }
}
