/*
 * A user's activity score for a local date held as a string, serialized as "date" and "score".
 */
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    public class UserActivityScore
    {
        public string UserID { get; set; }

        [JsonProperty("date")]
        public string ActivityWhenLocal { get; set; }

        [JsonProperty("score")]
        public double Score { get; set; }
    }
}
