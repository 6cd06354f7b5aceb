using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Represents a sense of a linked dictionary entry.
    /// </summary>
    public class LinkedDictionaryEntrySense
    {
        /// <summary>
        /// The sense ID, linking back to a sense inside an parent entry.
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; }

        /// <summary>
        /// An adapted (reduced) parts of speech gloss for this sense.
        /// </summary>
        [JsonProperty("partsOfSpeech")]
        public string PartsOfSpeech { get; set; }

        /// <summary>
        /// Optional notes for this sense.
        /// </summary>
        [JsonProperty("notes")]
        public string Notes { get; set; }

        /// <summary>
        /// A gloss of the sense entry from the source dictionary.
        /// </summary>
        [JsonProperty("glosses")]
        public string Glosses { get; set; }

        /// <summary>
        /// Indicates if this sense is considered "contextual", because its definition
        /// can only be understood by the sentence's context.
        /// </summary>
        [JsonProperty("isContextSense")]
        public bool IsContextSense { get; set; }

        /// <summary>
        /// The parameterless constructor is what Json.NET uses when deserialising.
        /// </summary>
        public LinkedDictionaryEntrySense()
        {
        }
    }
}
