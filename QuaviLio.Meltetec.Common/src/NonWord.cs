/*
 * Run part holding plain text that is not a word. It is a leaf, so GetChildren returns null and
 * tree walks stop here.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// A non-word run part
    /// </summary>
    public class NonWord : RunPart
    {
        [JsonProperty("text", Order = 20)]
        public string Text { get; set; }

        public NonWord() : base()
        {
        }

        public NonWord(string text)
        {
            this.Text = text;
        }

        public override IEnumerable<ArticleTreeItem> GetChildren()
        {
            return null;
        }
    }
}
