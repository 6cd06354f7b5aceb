/*
 * Sentence node whose children are its runs. It carries note references and an audio start
 * position, which Article uses to work out where each sentence's audio ends.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    public class Sentence : ArticleTreeItem
    {
        #region Properties

        [JsonProperty("audioPosition", Order = 20)]
        public float AudioPosition { get; set; }

        // The run elements that make up the body of the sentence
        [JsonProperty("runs", Order = 21)]
        public List<Run> Runs { get; set; }

        [JsonProperty("noteIds", Order = 22)]
        public List<string> NoteIDs { get; set; }

        #endregion

        public override IEnumerable<ArticleTreeItem> GetChildren()
        {
            return Runs;
        }
    }
}
