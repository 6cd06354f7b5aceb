using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QuaviLio.Meltetec.Common
{
    public static class KanjiUtilities
    {
        /// <summary>
        /// Gets each kanji in the text once, in the order of its first appearance. Every other
        /// character is dropped; null gives an empty list.
        /// </summary>
        public static List<string> GetUniqueKanji(string text)
        {
            if (text == null)
            {
                return new List<string>();
            }

            return text.Where(IsKanji).Distinct().Select(c => c.ToString()).ToList();
        }

        #region Named sets

        /// <summary>
        /// The embedded data/kanji-sets.txt: a line per set, its name, a tab, and the kanji it adds
        /// to the set before it in its block of KanjiNamedSet.
        /// </summary>
        private static readonly string KANJI_SETS_RESOURCE_NAME = "QuaviLio.Meltetec.Common.kanji-sets.txt";

        private static readonly Lazy<Dictionary<KanjiNamedSet, string>> namedSetKanji = new Lazy<Dictionary<KanjiNamedSet, string>>(LoadNamedSetKanji);

        /// <summary>
        /// The kanji of a named set, as one string. A set holds the earlier sets of its block
        /// (school year 3 holds years 1-3, N3 holds N5-N3, Frequency1000 the 1000 most frequent).
        /// A set the data file has no line for (None, Custom, NotSet and the sets no source
        /// covers) gives an empty string.
        /// </summary>
        public static string GetKanjiByNamedSet(KanjiNamedSet set)
        {
            var sets = namedSetKanji.Value;
            if (!sets.ContainsKey(set))
            {
                return "";
            }

            int block = (int)set / 100;
            return string.Concat(sets.Where(s => (int)s.Key / 100 == block && s.Key <= set).OrderBy(s => s.Key).Select(s => s.Value));
        }

        private static Dictionary<KanjiNamedSet, string> LoadNamedSetKanji()
        {
            using (var stream = typeof(KanjiUtilities).Assembly.GetManifestResourceStream(KANJI_SETS_RESOURCE_NAME))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd().Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(line => !line.StartsWith("#"))
                    .Select(line => line.Split('\t'))
                    .ToDictionary(parts => Enum.Parse<KanjiNamedSet>(parts[0]), parts => parts[1]);
            }
        }

        #endregion

        /// <summary>
        /// How much of the word's kanji is in knownKanji: All, Some or None, and NotApplicable
        /// when the word has no kanji.
        /// </summary>
        public static KanjiKnowledge GetKanjiKnowledge(Word word, HashSet<string> knownKanji)
        {
            List<string> kanji = GetUniqueKanji(word.Text);
            if (kanji.Count == 0)
            {
                return KanjiKnowledge.NotApplicable;
            }

            int knownCount = kanji.Count(k => knownKanji != null && knownKanji.Contains(k));
            if (knownCount == kanji.Count)
            {
                return KanjiKnowledge.All;
            }

            return knownCount == 0 ? KanjiKnowledge.None : KanjiKnowledge.Some;
        }

        /// <summary>
        /// The CJK unified ideographs, their extension A and the compatibility ideographs.
        /// </summary>
        private static bool IsKanji(char c)
        {
            return (c >= '\u4E00' && c <= '\u9FFF') || (c >= '\u3400' && c <= '\u4DBF') || (c >= '\uF900' && c <= '\uFAFF');
        }
    }
}
