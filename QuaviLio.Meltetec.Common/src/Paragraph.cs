using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// A paragraph
    /// </summary>
    public class Paragraph : ArticleTreeItem
    {
        #region Properties

        // The paragraph type
        [JsonProperty("type", Order = 20)]
        public ParagraphType Type { get; set; }

        // The sentences in the paragraph
        [JsonProperty("sentences", Order = 21)]
        public List<Sentence> Sentences { get; set; }

        #endregion

        /// <summary>
        /// May be null when Sentences is unset; the walkers treat that as having no children.
        /// </summary>
        public override IEnumerable<ArticleTreeItem> GetChildren()
        {
            return this.Sentences;
        }
    }
}
