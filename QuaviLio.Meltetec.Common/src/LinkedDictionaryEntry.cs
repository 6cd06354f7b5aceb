using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// A reference to an entry in the dictionary
    /// </summary>
    public class LinkedDictionaryEntry
    {
        /// <summary>
        /// The ID of the entry
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; }

        /// <summary>
        /// Indicates that this linked dictionary entry contains at least one
        /// sense whose definition can only be understood by the context of this
        /// particular sentence.
        /// </summary>
        [JsonProperty("isContextDemonstrative")]
        public bool IsContextDemonstrative { get; set; }

        /// <summary>
        /// A list of senses from the dictionary entry that we want to show to the
        /// user.
        /// </summary>
        [JsonProperty("senses")]
        public List<LinkedDictionaryEntrySense> Senses { get; set; }

        /// <summary>
        /// Senses starts empty so it is never null unless JSON explicitly sets it to null.
        /// </summary>
        public LinkedDictionaryEntry()
        {
            this.Senses = new List<LinkedDictionaryEntrySense>();
        }
    }
}
