/*
 * Per-card review counters, the EF and Q values and the update and next-due dates for one user
 * set, keyed by userID, userSetKey and cardId. The JSON names match UserReviewCardCombined, so
 * these fields serialize the same way in both.
 */
using System;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    public class UserReviewCardStatistics
    {
        [JsonProperty("userID")]
        public string UserID { get; set; }

        [JsonProperty("userSetKey")]
        public string UserSetKey { get; set; }

        [JsonProperty("cardId")]
        public string CardID { get; set; }

        /// <summary>
        /// Counters default to zero and dates to default(DateTimeOffset) until assigned.
        /// </summary>
        [JsonProperty("totalCorrect")]
        public int TotalCorrect { get; set; }

        [JsonProperty("totalIncorrect")]
        public int TotalIncorrect { get; set; }

        [JsonProperty("consecutiveCorrect")]
        public int ConsecutiveCorrect { get; set; }

        [JsonProperty("ef")]
        public double EF { get; set; }

        [JsonProperty("q")]
        public int Q { get; set; }

        [JsonProperty("whenUpdated")]
        public DateTimeOffset WhenUpdated { get; set; }

        [JsonProperty("nextDueDate")]
        public DateTimeOffset NextDueDate { get; set; }
    }
}
