/*
 * Holds one sentence as a standalone serialized article in Expression, with its audio span and,
 * optionally, the checksum of the full article.
 */
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    public class ArticleSentence
    {
        public string ArticleCode { get; set; }
        public string SentenceID { get; set; }
        public string Expression { get; set; }
        public string FullArticleContentChecksum { get; set; }
        public double AudioStartTime { get; set; }
        public double AudioEndTime { get; set; }
    }
}
