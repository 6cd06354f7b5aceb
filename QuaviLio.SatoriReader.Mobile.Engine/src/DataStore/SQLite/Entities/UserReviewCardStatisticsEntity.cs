/*
 * Keeps review statistics for one card: correct and incorrect totals, the run of consecutive
 * correct answers, EF, Q, and the update and next-due dates. It copies them into a
 * UserReviewCardStatistics.
 */
using System;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [global::SQLite.Table("UserReviewCardStatistics")]
    public class UserReviewCardStatisticsEntity : SQLiteEntity
    {
        [global::SQLite.Indexed]
        public string UserSetKey { get; set; }

        [global::SQLite.Indexed]
        public string UserID { get; set; }

        /// <summary>
        /// Unique on CardID alone, as in UserReviewCardEntity, so a card has at most one statistics
        /// row.
        /// </summary>
        [global::SQLite.Indexed(Name="LogicalKey", Order=1, Unique=true)]
        public string CardID { get; set; }

        public int TotalCorrect { get; set; }

        public int TotalIncorrect { get; set; }

        public int ConsecutiveCorrect { get; set; }

        public double EF { get; set; }

        public int Q { get; set; }

        public DateTimeOffset WhenUpdated { get; set; }

        /// <summary>
        /// NextDueDate has its own index, so queries that filter or order by due date can use it.
        /// </summary>
        [global::SQLite.Indexed]
        public DateTimeOffset NextDueDate { get; set; }

        public UserReviewCardStatistics ToUserReviewCardStatistics()
        {
            // As in the card and context entities, a null UserSetKey falls back to UserID.
            return new UserReviewCardStatistics()
            {
                UserSetKey = UserSetKey ?? UserID,
                UserID = UserID,
                CardID = CardID,

                TotalCorrect = TotalCorrect,
                TotalIncorrect = TotalIncorrect,
                ConsecutiveCorrect = ConsecutiveCorrect,
                EF = EF,
                Q = Q,
                WhenUpdated = WhenUpdated,
                NextDueDate = NextDueDate
            };
        }
    }
}
