/*
 * Stores one named device preference as a row and turns it into a UserPreference with the same
 * name and value.
 */
using QuaviLio.Meltetec.Common;
using SQLite;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [Table("DevicePreference")]
    public class DevicePreferenceEntity : SQLiteEntity
    {
        /// <summary>
        /// The index is not unique, so names may repeat.
        /// </summary>
        [Indexed]
        public string PreferenceName { get; set; }
        public string PreferenceValue { get; set; }

        public UserPreference ToUserPreference()
        {
            return new UserPreference()
            {
                PreferenceName = this.PreferenceName,
                PreferenceValue = this.PreferenceValue,
            };
        }
    }
}
