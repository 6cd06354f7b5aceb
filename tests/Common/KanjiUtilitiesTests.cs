/*
 * Checks the kanji helpers: extracting unique kanji, grading how many of a word's kanji are known,
 * and the character strings of named kanji sets.
 */
using System.Collections.Generic;
using QuaviLio.Meltetec.Common;
using Xunit;

namespace QuaviLio.Tests.Common
{
    public class KanjiUtilitiesTests
    {
        [Fact]
        public void GetUniqueKanjiKeepsFirstAppearanceOrderAndDropsKana()
        {
            // 日 and 本 appear twice but are kept once, in first-appearance order; の and です are kana
            // and dropped. A null input gives an empty list.
            Assert.Equal(new List<string> { "日", "本", "語" }, KanjiUtilities.GetUniqueKanji("日本の日本語です"));
            Assert.Empty(KanjiUtilities.GetUniqueKanji(null));
        }

        [Fact]
        public void KanjiKnowledgeCountsKnownKanjiOfTheWord()
        {
            var known = new HashSet<string> { "日" };
            Assert.Equal(KanjiKnowledge.All, KanjiUtilities.GetKanjiKnowledge(new Word("日"), known));
            Assert.Equal(KanjiKnowledge.Some, KanjiUtilities.GetKanjiKnowledge(new Word("日本"), known));
            Assert.Equal(KanjiKnowledge.None, KanjiUtilities.GetKanjiKnowledge(new Word("本"), known));
            // A word with no kanji at all is NotApplicable rather than None.
            Assert.Equal(KanjiKnowledge.NotApplicable, KanjiUtilities.GetKanjiKnowledge(new Word("です"), known));
        }

        [Fact]
        public void NamedSetGivesItsKanjiWithTheEarlierSetsOfItsBlock()
        {
            string n5 = KanjiUtilities.GetKanjiByNamedSet(KanjiNamedSet.JlptN5);
            string n3 = KanjiUtilities.GetKanjiByNamedSet(KanjiNamedSet.JlptN3);
            Assert.Contains("日", n5);
            Assert.DoesNotContain("鬱", n5);
            // StartsWith shows N3's string begins with all of N5's, so a later level builds on the
            // earlier ones.
            Assert.StartsWith(n5, n3);
            Assert.Equal(1006, KanjiUtilities.GetKanjiByNamedSet(KanjiNamedSet.ElementarySchoolYear6).Length);
            Assert.Equal(1000, KanjiUtilities.GetKanjiByNamedSet(KanjiNamedSet.Frequency1000).Length);
        }

        [Fact]
        public void SetsWithoutKanjiDataGiveNone()
        {
            // Sets with no kanji data, including NotSet, return an empty string rather than null.
            Assert.Equal("", KanjiUtilities.GetKanjiByNamedSet(KanjiNamedSet.None));
            Assert.Equal("", KanjiUtilities.GetKanjiByNamedSet(KanjiNamedSet.NotSet));
            Assert.Equal("", KanjiUtilities.GetKanjiByNamedSet(KanjiNamedSet.Genki1));
        }
    }
}
