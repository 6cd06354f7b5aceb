/*
 * Holds a user's ratings and read state for one article, with one row per user and article code,
 * and converts the row into a UserArticleStatus.
 */
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [global::SQLite.Table("UserArticleStatus")]
    public class UserArticleStatusEntity : SQLiteEntity
    {
        [global::SQLite.Indexed(Name="LogicalKey", Order=1, Unique=true)]
        public string UserID { get; set; }

        [global::SQLite.Indexed(Name="LogicalKey", Order=2, Unique=true)]
        public string ArticleCode { get; set; }

        public int DifficultyRating { get; set; }

        public int InterestRating { get; set; }

        /// <summary>
        /// Stored as an int and cast to ArticleReadState on conversion; the cast does no range
        /// check, so any stored number passes through unchanged.
        /// </summary>
        public int ReadState { get; set; }

        public UserArticleStatus ToUserArticleStatus()
        {
            return new UserArticleStatus()
            {
                UserID = UserID,
                ArticleCode = ArticleCode,
                DifficultyRating = DifficultyRating,
                InterestRating = InterestRating,
                ReadState = (ArticleReadState)ReadState
            };
        }
    }
}
