/*
 * Stores one score per user and local date-time, the unique LogicalKey pair, and converts it to
 * UserActivityScore, whose day is text.
 */
using System;
using System.Globalization;
using QuaviLio.Meltetec.Common;
using SQLite;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [Table("UserActivityScore")]
    public class UserActivityScoreEntity : SQLiteEntity
    {
        [Indexed(Name = "LogicalKey", Order = 1, Unique = true)]
        public string UserID { get; set; }

        [Indexed(Name = "LogicalKey", Order = 2, Unique = true)]
        public DateTime ActivityWhenLocal { get; set; }

        public double Score { get; set; }

        public UserActivityScore ToUserActivityScore()
        {
            // The invariant yyyy-MM-dd format keeps only the calendar day and drops any time of
            // day, whatever the device culture.
            return new UserActivityScore()
            {
                UserID = this.UserID,
                ActivityWhenLocal = this.ActivityWhenLocal.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                Score = this.Score
            };
        }
    }
}
