/*
 * Key/value row stored in table KeyValueData; Key is indexed but not unique.
 */
using SQLite;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [Table("KeyValueData")]
    public class KeyValueData
        : SQLiteEntity
    {
        [Indexed]
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
