/*
 * Parses one small article from JSON and checks the tree it builds, the text it assembles from
 * words and readings, the sentence excerpt it cuts out with its audio span and notes, kanji
 * annotation, dictionary-entry extraction and a JSON round trip. Every test starts from the same
 * literal, so the expected IDs and times all trace back to it.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviLio.Meltetec.Common;
using Xunit;

namespace QuaviLio.Tests.Common
{
    public class ArticleParsingTests
    {
        // Three sentences: s1 and s2 share an audio start, s3 starts later; s1 has a word note (a
        // dictionary entry) and a sentence note whose discussion points at special item x1.
        private static readonly string ARTICLE_JSON = @"{
  ""id"": ""a1"", ""code"": ""story-1"", ""audioUrl"": ""story-1.mp3"",
  ""paragraphs"": [ { ""id"": ""p1"", ""type"": 3, ""sentences"": [
    { ""id"": ""s1"", ""audioPosition"": 1.5, ""noteIds"": [ ""n2"" ], ""runs"": [ { ""id"": ""r1"", ""parts"": [
      { ""id"": ""w1"", ""noteIds"": [ ""n1"" ], ""parts"": [ { ""id"": ""wp1"", ""text"": ""日本"", ""reading"": ""にほん"" }, { ""id"": ""wp2"", ""text"": ""へ"" } ] },
      { ""id"": ""nw1"", ""text"": ""、"" },
      { ""id"": ""w2"", ""parts"": [ { ""id"": ""wp3"", ""text"": ""猫"", ""reading"": ""ねこ"" } ] } ] } ] },
    { ""id"": ""s2"", ""audioPosition"": 1.5, ""runs"": [ { ""id"": ""r2"", ""parts"": [ { ""id"": ""nw2"", ""text"": ""。"" } ] } ] },
    { ""id"": ""s3"", ""audioPosition"": 4.0, ""runs"": [] } ] } ],
  ""notes"": [
    { ""id"": ""n1"", ""type"": 1, ""dictionaryEntry"": { ""id"": ""e1"", ""senses"": [ { ""id"": ""se0"" }, { ""id"": ""se1"", ""isContextSense"": true } ] } },
    { ""id"": ""n2"", ""type"": 3, ""discussion"": ""See ::::x1:::: for more."" } ],
  ""special"": [ { ""id"": ""x1"", ""type"": 1, ""version"": 2, ""english"": ""A cat."",
    ""japanese"": { ""id"": ""j1"", ""paragraphs"": [] } } ]
}";

        [Fact]
        public void ParsesRunsWordsNotesAndSpecialItems()
        {
            Article article = ARTICLE_JSON.ToArticle();

            List<RunPart> parts = article.Paragraphs[0].Sentences[0].Runs[0].Parts;
            Assert.IsType<Word>(parts[0]);
            Assert.Equal("、", Assert.IsType<NonWord>(parts[1]).Text);
            Assert.Equal("にほん", ((Word)parts[0]).Parts[0].Reading);
            // Text joins word parts and non-word text in order; the reading form swaps in a part's
            // reading where it has one, so 日本 becomes にほん while へ and 、 stay as written.
            Assert.Equal("日本へ、猫", article.Paragraphs[0].Sentences[0].GetText());
            Assert.Equal("にほんへ、ねこ", article.Paragraphs[0].Sentences[0].GetTextFavoringReadings());
            Assert.Equal(new[] { "s1", "s2", "s3" }, article.GetAllSentences().Select(s => s.ID));

            Assert.Equal(NoteType.DictionaryEntry, article.Notes[0].Type);
            Assert.Equal("se1", article.Notes[0].DictionaryEntry.Senses[1].ID);
            ExampleSentence example = Assert.IsType<ExampleSentence>(article.GetSpecialItem("x1"));
            Assert.Equal("A cat.", example.English);
            Assert.Equal("j1", example.Japanese.ID);
        }

        [Fact]
        public void ArticleSentenceEndsAtTheNextLaterSentenceAndCarriesItsNotes()
        {
            Article article = ARTICLE_JSON.ToArticle();

            // s1 and s2 both start at 1.5, so s1's end comes from s3 at 4.0, the next sentence
            // that starts later; s3 has nothing after it and gets -1. Passing false leaves the
            // checksum null.
            ArticleSentence first = article.GetSentenceAsArticleSentence("s1", false);
            Assert.Equal(1.5, first.AudioStartTime);
            Assert.Equal(4.0, first.AudioEndTime);
            Assert.Null(first.FullArticleContentChecksum);
            Assert.Equal(-1, article.GetSentenceAsArticleSentence("s3", false).AudioEndTime);
            Assert.Null(article.GetSentenceAsArticleSentence("missing", false));

            // The excerpt's Expression is itself article JSON holding only that sentence, with the
            // sentence note n2 listed before the word note n1, plus the special item its
            // discussion names.
            Article wrapped = first.Expression.ToArticle();
            Assert.Equal("s1", wrapped.GetAllSentences().Single().ID);
            Assert.Equal(new[] { "n2", "n1" }, wrapped.Notes.Select(n => n.ID));
            Assert.Equal("x1", wrapped.Special.Single().ID);
        }

        [Fact]
        public void KanjiKnowledgeAndDictionaryEntriesComeFromTheWords()
        {
            Article article = ARTICLE_JSON.ToArticle();

            // With 日 and 本 known, w1 (日本へ) has all its kanji known and w2 (猫) none; GetAllWords
            // yields only Word parts, so the comma and full stop are absent.
            article.AnnotateKanjiKnowledge(new HashSet<string> { "日", "本" });
            Assert.Equal(new[] { KanjiKnowledge.All, KanjiKnowledge.None }, article.GetAllWords().Select(w => w.KanjiKnowledge));

            // The single entry is e1 from the word note, with the sense flagged isContextSense,
            // the sentence the word sits in and the article's code.
            ArticleDictionaryEntry entry = article.GetArticleDictionaryEntries().Single();
            Assert.Equal(("e1", "se1", "s1", "story-1"), (entry.EntryID, entry.SenseID, entry.SentenceID, entry.ArticleCode));
        }

        [Fact]
        public void JsonRoundTripKeepsTheTree()
        {
            Article article = ARTICLE_JSON.ToArticle();
            // The first and second serializations are compared with each other rather than with
            // the literal, so its spacing does not matter; the type checks show Word and
            // ExampleSentence are restored, not just their base types.
            string json = article.ToJson();
            Article again = json.ToArticle();

            Assert.Equal(json, again.ToJson());
            Assert.IsType<Word>(again.Paragraphs[0].Sentences[0].Runs[0].Parts[2]);
            Assert.IsType<ExampleSentence>(again.Special[0]);
            Assert.Equal(article.ToChecksum(), again.ToChecksum());
        }
    }
}
