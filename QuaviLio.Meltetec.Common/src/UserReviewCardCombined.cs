/*
 * Joins a review card's fields, its list of contexts and its review statistics into one JSON
 * object. The JSON names match those of UserReviewCardContext and UserReviewCardStatistics, so the
 * same keys appear in each form. EF and Q keep their short names as they stand.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    public class UserReviewCardCombined
    {
        [JsonProperty("userID")]
        public string UserID { get; set; }

        [JsonProperty("userSetKey")]
        public string UserSetKey { get; set; }

        [JsonProperty("cardId")]
        public string CardID { get; set; }

        [JsonProperty("entryId")]
        public string EntryID { get; set; }

        [JsonProperty("senseId")]
        public string SenseID { get; set; }

        [JsonProperty("cardType")]
        public string CardType { get; set; }

        [JsonProperty("whenCreated")]
        public DateTimeOffset WhenCreated { get; set; }

        [JsonProperty("expression")]
        public string Expression { get; set; }

        [JsonProperty("definition")]
        public string Definition { get; set; }

        /// <summary>
        /// No constructor creates this list, so it is null until assigned and serializes as null.
        /// </summary>
        [JsonProperty("contexts")]
        public List<UserReviewCardContext> Contexts { get; set; }

        /// <summary>
        /// The counters and dates from here on repeat UserReviewCardStatistics field for field; the
        /// integers default to zero and the dates to default(DateTimeOffset) when unset.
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
