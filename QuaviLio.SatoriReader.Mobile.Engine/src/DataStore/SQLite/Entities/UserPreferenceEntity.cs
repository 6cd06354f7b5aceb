/*
 * Stores one named preference for a user as text and converts it into a UserPreference.
 */
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [global::SQLite.Table("UserPreference")]
    public class UserPreferenceEntity : SQLiteEntity
    {
        [global::SQLite.Indexed(Name="LogicalKey", Order=1, Unique=true)]
        public string UserID { get; set; }

        /// <summary>
        /// Paired with UserID in a unique index, so each user has at most one stored value per
        /// preference name, whatever type that value represents.
        /// </summary>
        [global::SQLite.Indexed(Name="LogicalKey", Order=2, Unique=true)]
        public string PreferenceName { get; set; }

        public string PreferenceValue { get; set; }

        public UserPreference ToUserPreference()
        {
            return new UserPreference()
            {
                PreferenceName = PreferenceName,
                PreferenceValue = PreferenceValue,
                UserID = UserID
            };
        }
    }
}
