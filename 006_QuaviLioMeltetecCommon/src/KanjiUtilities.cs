using System.Collections.Generic;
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

        /// <summary>
        /// The kanji of a named set, as one string.
        /// </summary>
        public static string GetKanjiByNamedSet(KanjiNamedSet set)
        {
            // The named sets need a data file that is not written yet.
            throw new System.NotImplementedException("The kanji of the named sets are not available yet.");
        }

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
