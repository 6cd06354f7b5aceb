using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// A collection of RunPart elements grouped together.
    /// </summary>
    public class Run : ArticleTreeItem
    {
        #region Properties

        // The parts in the run
        [JsonProperty("parts", Order = 20)]
        public List<RunPart> Parts { get; set; }

        #endregion

        /// <summary>
        /// Parts holds Words and NonWords mixed, in reading order.
        /// </summary>
        public override IEnumerable<ArticleTreeItem> GetChildren()
        {
            return this.Parts;
        }
    }
}
