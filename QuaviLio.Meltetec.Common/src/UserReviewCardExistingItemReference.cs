/*
 * Identifies an existing card item by entry and sense IDs and gathers the sentence IDs tied to it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    public class UserReviewCardExistingItemReference
    {
        [JsonProperty("entryId")]
        public string EntryID { get; set; }

        [JsonProperty("senseId")]
        public string SenseID { get; set; }

        [JsonProperty("sentenceIds")]
        public List<string> SentenceIDs { get; set; }

        public UserReviewCardExistingItemReference(string entryID, string senseID)
        {
            EntryID = entryID;
            SenseID = senseID;

            // The list starts empty, so callers can add sentence IDs without a null check.
            SentenceIDs = new List<string>();
        }
    }
}
