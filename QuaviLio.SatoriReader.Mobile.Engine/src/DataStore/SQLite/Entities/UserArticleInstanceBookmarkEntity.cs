/*
 * Maps one saved bookmark row per user and article to the UserArticleInstanceBookmark model. The
 * table keeps the bookmark time nullable, while the model always receives a value.
 */
using System;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [global::SQLite.Table("UserArticleInstanceBookmark")]
    public class UserArticleInstanceBookmarkEntity : SQLiteEntity
    {
        /// <summary>
        /// UserID and ArticleCode together form one unique composite index, so SQLite rejects a
        /// second row for the same pair.
        /// </summary>
        [global::SQLite.Indexed(Name="LogicalKey", Order=1, Unique=true)]
        public string UserID { get; set; }

        [global::SQLite.Indexed(Name="LogicalKey", Order=2, Unique=true)]
        public string ArticleCode { get; set; }

        public DateTimeOffset? WhenBookmarked { get; set; }

        /// <summary>
        /// SQLite-net needs a public parameterless constructor to build the rows it reads.
        /// </summary>
        public UserArticleInstanceBookmarkEntity()
        {

        }

        public UserArticleInstanceBookmarkEntity(string userID, string articleCode, DateTimeOffset? whenBookmarked)
        {
            UserID = userID;
            ArticleCode = articleCode;
            WhenBookmarked = whenBookmarked;
        }

        /// <summary>
        /// A null WhenBookmarked becomes DateTimeUtilities.MinimumSafeDateTimeOffset, so the model
        /// never holds null.
        /// </summary>
        public UserArticleInstanceBookmark ToUserArticleInstanceBookmark()
        {
            return new UserArticleInstanceBookmark()
            {
                UserID = UserID,
                ArticleCode = ArticleCode,
                WhenBookmarked = WhenBookmarked ?? DateTimeUtilities.MinimumSafeDateTimeOffset
            };
        }
    }
}
