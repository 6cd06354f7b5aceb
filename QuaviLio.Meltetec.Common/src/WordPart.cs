/*
 * Leaf of a word: a piece of text with an optional reading. It has no children, so tree walks stop
 * here.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// A word part
    /// </summary>
    public class WordPart : ArticleTreeItem
    {
        #region Properties

        // The text
        [JsonProperty("text", Order = 20)]
        public string Text { get; set; }

        // Furigana/Ruby text
        [JsonProperty("reading", Order = 21)]
        public string Reading { get; set; }

        #endregion

        #region Constructors

        public WordPart() : base()
        {
            this.Text = null;
            this.Reading = null;
        }

        public WordPart(string text) : this()
        {
            this.Text = text;
        }

        /// <summary>
        /// Blank or whitespace-only readings stay null and any other reading is stored trimmed, so
        /// Reading is always either null or non-blank text.
        /// </summary>
        public WordPart(string text, string reading) : this(text)
        {
            if (!string.IsNullOrWhiteSpace(reading))
            {
                this.Reading = reading.Trim();
            }
        }

        #endregion

        public override IEnumerable<ArticleTreeItem> GetChildren()
        {
            return null;
        }
    }
}
