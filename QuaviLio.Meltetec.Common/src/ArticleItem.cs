using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Base for every article element and for notes; carries only the ID.
    /// </summary>
    public class ArticleItem
    {
        /// <summary>
        /// The item's ID. IDs must be unique inside an Article object, but 
        /// not across multiple articles.
        /// </summary>
        [JsonProperty(PropertyName = "id", Order = 1)]
        public string ID { get; set; }
    }
}
