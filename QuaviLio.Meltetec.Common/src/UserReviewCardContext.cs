/*
 * Ties a review card, by user, user set key and card ID, to one sentence ID and article code, with
 * the card's expression and the creation time.
 */
using System;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    public class UserReviewCardContext
    {
        [JsonProperty("userID")]
        public string UserID { get; set; }

        [JsonProperty("userSetKey")]
        public string UserSetKey { get; set; }

        [JsonProperty("cardId")]
        public string CardID { get; set; }

        [JsonProperty("whenCreated")]
        public DateTimeOffset WhenCreated { get; set; }

        [JsonProperty("expression")]
        public string Expression { get; set; }

        [JsonProperty("sentenceId")]
        public string SentenceID { get; set; }

        [JsonProperty("articleCode")]
        public string ArticleCode { get; set; }

        /// <summary>
        /// When Audio is null, the "audio" key is left out of the JSON instead of being written as
        /// null; every other property is always written.
        /// </summary>
        [JsonProperty("audio", NullValueHandling = NullValueHandling.Ignore)]
        public UserReviewCardContextAudio Audio { get; set; }
    }
}
