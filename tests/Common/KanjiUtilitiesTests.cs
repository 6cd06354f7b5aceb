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
            Assert.Equal(KanjiKnowledge.NotApplicable, KanjiUtilities.GetKanjiKnowledge(new Word("です"), known));
        }
    }
}
