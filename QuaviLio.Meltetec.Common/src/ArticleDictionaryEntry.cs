/*
 * Record that links an article sentence to one dictionary entry and the context sense chosen for
 * it.
 */
namespace QuaviLio.Meltetec.Common
{
    public class ArticleDictionaryEntry
    {
        public string ArticleCode { get; set; }
        public string EntryID { get; set; }
        public string SenseID { get; set; }
        public string SentenceID { get; set; }
    }
}
