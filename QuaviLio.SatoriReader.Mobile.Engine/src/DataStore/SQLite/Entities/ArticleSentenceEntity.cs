/*
 * Stores article sentences as SQLite rows and converts them to and from the shared ArticleSentence
 * model, copying each field across unchanged.
 */
using Newtonsoft.Json;
using SQLite;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [Table("ArticleSentence")]
    public class ArticleSentenceEntity
        : SQLiteEntity
    {
        /// <summary>
        /// ArticleCode and SentenceID share the unique index LogicalKey, in that column order, so a
        /// sentence ID may repeat across articles but only once within one article.
        /// </summary>
        [Indexed(Name = "LogicalKey", Order = 1, Unique = true)]
        public string ArticleCode { get; set; }

        [Indexed(Name = "LogicalKey", Order = 2, Unique = true)]
        public string SentenceID { get; set; }

        /// <summary>
        /// Holds the model's FullArticleContentChecksum; the two conversion methods map between the
        /// two names.
        /// </summary>
        public string ArticleChecksum { get; set; }

        /// <summary>
        /// Audio start and end times are copied as plain doubles; neither a unit nor
        /// start-before-end is enforced here.
        /// </summary>
        public double AudioStartTime { get; set; }

        public double AudioEndTime { get; set; }

        public string Expression { get; set; }

        public ArticleSentence ToArticleSentence()
        {
            var articleSentence = new ArticleSentence()
            {
                ArticleCode = this.ArticleCode,
                SentenceID = this.SentenceID,
                FullArticleContentChecksum = this.ArticleChecksum,
                AudioStartTime = this.AudioStartTime,
                AudioEndTime = this.AudioEndTime,
                Expression = this.Expression
            };

            return articleSentence;
        }

        public static ArticleSentenceEntity FromArticleSentence(ArticleSentence sentence)
        {
            var entity = new ArticleSentenceEntity()
            {
                ArticleCode = sentence.ArticleCode,
                SentenceID = sentence.SentenceID,
                ArticleChecksum = sentence.FullArticleContentChecksum,
                AudioStartTime = sentence.AudioStartTime,
                AudioEndTime = sentence.AudioEndTime,
                Expression = sentence.Expression,
            };

            return entity;
        }
    }
}
