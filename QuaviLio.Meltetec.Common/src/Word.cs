/*
 * Word run part built from ordered WordParts, each holding text and an optional reading. Its text
 * getters join the parts in order, and its children are those parts, so tree walks reach them.
 * When read from JSON it is chosen over NonWord because its serialized form has a "parts" key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// A word
    /// </summary>
    public class Word : RunPart
    {
        #region Properties

        // Relative knowledge of the chracters in this word
        [JsonProperty("kanjiKnowledge", Order = 20)]
        public KanjiKnowledge KanjiKnowledge { get; set; }

        // The word parts
        [JsonProperty("parts", Order = 21)]
        public List<WordPart> Parts { get; set; }

        [JsonProperty("noteIds", Order = 22)]
        public List<string> NoteIDs { get; set; }

        [JsonProperty("form", Order = 23)]
        public WordForm Form { get; set; }

        [JsonProperty("wordFormDescription", NullValueHandling = NullValueHandling.Ignore, Order = 24)]
        public string WordFormDescription { get; set; }

        [JsonIgnore]
        public string Text
        {
            get
            {
                string output = "";

                foreach (WordPart part in Parts)
                {
                    output += part.Text;
                }

                return output;
            }
        }

        /// <summary>
        /// For each part the reading is used when it is non-empty and the text otherwise, so parts
        /// 食 (reading た) and べる give たべる.
        /// </summary>
        [JsonIgnore]
        public string TextFavoringReadings
        {
            get
            {
                string output = "";

                foreach (WordPart part in Parts)
                {
                    if (!string.IsNullOrEmpty(part.Reading))
                    {
                        output += part.Reading;
                    }
                    else
                    {
                        output += part.Text;
                    }
                }

                return output;
            }
        }

        /// <summary>
        /// Joins parts with hyphens and adds each non-empty reading in parentheses, e.g. 食(た)-べる.
        /// The flag turns true only after the first part, so no hyphen comes first.
        /// </summary>
        [JsonIgnore]
        public string DebugText
        {
            get
            {
                string output = "";
                bool first = false;

                foreach (WordPart part in Parts)
                {
                    if (first)
                    {
                        output += "-";
                    }
                    output += part.Text;

                    if (!string.IsNullOrEmpty(part.Reading))
                    {
                        output += "(" + part.Reading + ")";
                    }

                    first = true;
                }

                return output;
            }
        }

        #endregion

        #region Constructors

        public Word() : base()
        {
            Parts = new List<WordPart>();
        }

        public Word(string text) : this()
        {
            Parts.Add(new WordPart(text));
        }

        /// <summary>
        /// Chains through Word(string), so Parts holds one part before Form is set.
        /// </summary>
        public Word(WordForm form, string text) : this(text)
        {
            this.Form = form;
        }

        /// <summary>
        /// This constructor doesn't chain to Word() because it supplies Parts itself, copying the
        /// given array into a new list.
        /// </summary>
        public Word(params WordPart[] parts)
        {
            this.Parts = new List<WordPart>(parts);
        }

        public Word(WordForm form, params WordPart[] parts) : this(parts)
        {
            this.Form = form;
        }
        
        #endregion
        
        public override IEnumerable<ArticleTreeItem> GetChildren()
        {
            return Parts;
        }
    }
}
