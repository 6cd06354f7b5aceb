/*
 * Stores a review card's identity, type and text. It converts the card either alone into a
 * UserReviewCard or, joined with its UserReviewCardStatisticsEntity row, into a
 * UserReviewCardCombined. Both conversions copy the card fields the same way and use UserID when
 * UserSetKey is null.
 */
using System;
using System.Collections.Generic;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [global::SQLite.Table("UserReviewCard")]
    public class UserReviewCardEntity : SQLiteEntity
    {
        [global::SQLite.Indexed]
        public string UserSetKey { get; set; }

        [global::SQLite.Indexed]
        public string UserID { get; set; }

        /// <summary>
        /// CardID alone is the unique key, so each card ID has one row whatever its user or set;
        /// the UserSetKey, UserID, EntryID and SenseID indexes are not unique.
        /// </summary>
        [global::SQLite.Indexed(Name="LogicalKey", Order=1, Unique=true)]
        public string CardID { get; set; }

        [global::SQLite.Indexed]
        public string EntryID { get; set; }

        [global::SQLite.Indexed]
        public string SenseID { get; set; }

        public string CardType { get; set; }

        public DateTimeOffset WhenCreated { get; set; }

        public bool IsActive { get; set; }

        public string Expression { get; set; }

        public string Definition { get; set; }

        public UserReviewCard ToUserReviewCard()
        {
            return new UserReviewCard()
            {
                UserSetKey = UserSetKey ?? UserID,
                UserID = UserID,
                CardID = CardID,
                CardType = CardType,
                EntryID = EntryID,
                SenseID = SenseID,
                WhenCreated = WhenCreated,
                Definition = Definition,
                Expression = Expression
            };
        }

        /// <summary>
        /// The statistics argument may be null; then WhenUpdated and NextDueDate become
        /// DateTimeOffset.MinValue, which compares earlier than any real date, and the counts, Q
        /// and EF all become 0. Contexts starts as a new empty list that this method does not fill.
        /// </summary>
        public UserReviewCardCombined ToUserReviewCardCombined(UserReviewCardStatisticsEntity statistics)
        {
            return new UserReviewCardCombined()
            {
                UserSetKey = UserSetKey ?? UserID,
                UserID = UserID,
                CardID = CardID,
                CardType = CardType,
                EntryID = EntryID,
                SenseID = SenseID,
                WhenCreated = WhenCreated,
                Expression = Expression,
                Definition = Definition,
                WhenUpdated = statistics == null ? DateTimeOffset.MinValue : statistics.WhenUpdated,
                ConsecutiveCorrect = statistics == null ? 0 : statistics.ConsecutiveCorrect,
                TotalCorrect = statistics == null ? 0 : statistics.TotalCorrect,
                TotalIncorrect = statistics == null ? 0 : statistics.TotalIncorrect,
                Q = statistics == null ? 0 : statistics.Q,
                EF = statistics == null ? 0 : statistics.EF,
                Contexts = new List<UserReviewCardContext>(),
                NextDueDate = statistics == null ? DateTimeOffset.MinValue : statistics.NextDueDate
            };
        }
    }
}
