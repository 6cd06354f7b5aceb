/*
 * Links a review card to an article sentence. Rows are unique over user set key, user, card,
 * article code and sentence, and each row converts into a UserReviewCardContext.
 */
using System;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [global::SQLite.Table("UserReviewCardContext")]
    public class UserReviewCardContextEntity : SQLiteEntity
    {
        [global::SQLite.Indexed(Name="LogicalKey", Order=1, Unique=true)]
        public string UserSetKey { get; set; }

        [global::SQLite.Indexed(Name="LogicalKey", Order=2, Unique=true)]
        public string UserID { get; set; }

        [global::SQLite.Indexed(Name="LogicalKey", Order=3, Unique=true)]
        public string CardID { get; set; }

        [global::SQLite.Indexed(Name="LogicalKey", Order=4, Unique=true)]
        public string ArticleCode { get; set; }

        [global::SQLite.Indexed(Name="LogicalKey", Order=5, Unique=true)]
        public string SentenceID { get; set; }

        /// <summary>
        /// WhenCreated has its own non-unique index, separate from the composite key.
        /// </summary>
        [global::SQLite.Indexed]
        public DateTimeOffset WhenCreated { get; set; }

        public bool IsActive { get; set; }

        public string Expression { get; set; }

        public UserReviewCardContext ToUserReviewCardContext()
        {
            // A null UserSetKey falls back to UserID; for example, a row with UserSetKey null and
            // UserID u1 yields a context whose UserSetKey is u1.
            return new UserReviewCardContext()
            {
                UserSetKey = UserSetKey ?? UserID,
                UserID = UserID,
                CardID = CardID,
                ArticleCode = ArticleCode,
                SentenceID = SentenceID,
                Expression = Expression,
                WhenCreated = WhenCreated
            };
        }
    }
}
