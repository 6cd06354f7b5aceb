using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// A note attached to sentences or words by ID through their NoteIDs lists. Which optional
    /// fields are filled depends on Type.
    /// </summary>
    public class Note : ArticleItem
    {
        #region Properties

        /// <summary>
        /// Type of note represented.
        /// </summary>
        [JsonProperty(PropertyName = "type", Order = 20)]
        public NoteType Type { get; set; }

        /// <summary>
        /// If the note is of the DictionaryEntry type, then this property will be set.
        /// </summary>
        [JsonProperty(PropertyName = "dictionaryEntry", NullValueHandling = NullValueHandling.Ignore, Order = 21)]
        public LinkedDictionaryEntry DictionaryEntry { get; set; }

        /// <summary>
        /// If the note is of the AlternateExpression type, then this property will be set.
        /// </summary>
        [JsonProperty(PropertyName = "expression", NullValueHandling = NullValueHandling.Ignore, Order = 22)]
        public Article Expression { get; set; }

        /// <summary>
        /// If the note is of the Etymology type, then this property will be set.
        /// </summary>
        [JsonProperty(PropertyName = "heading", NullValueHandling = NullValueHandling.Ignore, Order = 23)]
        public string Heading { get; set; }

        /// <summary>
        /// Contains the sentence-level form for this sentence or phrase.
        /// </summary>
        [JsonProperty(PropertyName = "sentenceForm", Order = 24)]
        public WordForm SentenceForm { get; set; }

        /// <summary>
        /// Describes the semantic meaning of the SentenceForm enum value. Will be null
        /// if no string is required to explain the specific form.
        /// </summary>
        [JsonProperty(PropertyName = "sentenceFormDescription", NullValueHandling = NullValueHandling.Ignore, Order = 25)]
        public string SentenceFormDescription { get; set; }

        /// <summary>
        /// Additional discussion text to go with any other properties in this object.
        /// </summary>
        [JsonProperty(PropertyName = "discussion", NullValueHandling = NullValueHandling.Ignore, Order = 26)]
        public string Discussion { get; set; }

        #endregion
    }
}
