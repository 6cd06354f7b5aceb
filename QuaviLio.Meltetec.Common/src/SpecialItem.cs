using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Base class for a special item, such as an example sentence.
    /// </summary>
    [JsonConverter(typeof(SpecialItemCreationConverter))]
    public abstract class SpecialItem
    {
        /// <summary>
        /// A unique ID for this item in the article.
        /// </summary>
        [JsonProperty("id")]
        public string ID { get; set; }

        /// <summary>
        /// The type of special item.
        /// </summary>
        [JsonProperty("type")]
        public SpecialItemType Type { get; set; }

        /// <summary>
        /// A version used to update the client's database if an item
        /// changes.
        /// </summary>
        [JsonProperty("version")]
        public int Version { get; set; }

        /// <summary>
        /// A filter string for this item.
        /// </summary>
        [JsonProperty("filter")]
        public string Filter { get; set; }

        /// <summary>
        /// Matches text between pairs of four colons, non-greedy and across newlines. For example,
        /// "a ::::x1:::: b" yields ID "x1".
        /// </summary>
        private static Regex specialItemReferenceRegex = new Regex("::::([\\s\\S]+?)::::");

        /// <summary>
        /// Gets a list of all the special item references in a piece of text.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static List<SpecialItemReference> GetSpecialItemReferences(string text)
        {
            List<SpecialItemReference> references = new List<SpecialItemReference>();

            if (text == null)
            {
                return references;
            }

            var matches = specialItemReferenceRegex.Matches(text);
            foreach (Match match in matches)
            {
                var markupText = match.Groups[0].Value;
                // Whitespace around the ID is trimmed, but the placeholder keeps the full markup
                // so it can be replaced as is.
                var id = match.Groups[1].Value.Trim();

                var reference = new SpecialItemReference()
                {
                    ID = id,
                    MarkupPlaceholder = markupText
                };
                references.Add(reference);
            }

            return references;
        }
    }
}
