/*
 * Records when a user viewed an article and its read state, with one row per user and article. It
 * converts the row into a UserArticleView, whose Code takes ArticleCode.
 */
using System;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [global::SQLite.Table("UserArticleView")]
    public class UserArticleViewEntity : SQLiteEntity
    {
        [global::SQLite.Indexed(Name="LogicalKey", Order=1, Unique=true)]
        public string UserID { get; set; }

        [global::SQLite.Indexed(Name="LogicalKey", Order=2, Unique=true)]
        public string ArticleCode { get; set; }

        /// <summary>
        /// WhenViewed and ReadState each get their own non-unique index, apart from the composite
        /// key.
        /// </summary>
        [global::SQLite.Indexed]
        public DateTimeOffset WhenViewed { get; set; }

        [global::SQLite.Indexed]
        public int ReadState { get; set; }

        public UserArticleView ToUserArticleView()
        {
            return new UserArticleView()
            {
                UserID = UserID,
                Code = ArticleCode,
                ReadState = (ArticleReadState)ReadState,
                WhenViewed = WhenViewed
            };
        }
    }
}
