/*
 * Marks one series as a favorite of one user. The unique composite index on UserID and SeriesCode
 * keeps each pair to a single row, and the row converts to a UserFavoriteSeries.
 */
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [global::SQLite.Table("UserFavoriteSeries")]
    public class UserFavoriteSeriesEntity : SQLiteEntity
    {
        [global::SQLite.Indexed(Name="LogicalKey", Order=1, Unique=true)]
        public string UserID { get; set; }

        [global::SQLite.Indexed(Name="LogicalKey", Order=2, Unique=true)]
        public string SeriesCode { get; set; }

        public UserFavoriteSeries ToUserFavoriteSeries()
        {
            return new UserFavoriteSeries()
            {
                UserID = UserID,
                SeriesCode = SeriesCode
            };
        }
    }
}
