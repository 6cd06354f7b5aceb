using System;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Represents a review instance without statistics applied. CardID should be a hash value
    /// of entryId and senseId, or equal to sentenceID in the case when the card was generated
    /// from context only (eg: English defs)
    /// </summary>
    public class UserReviewCard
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
    }
}
