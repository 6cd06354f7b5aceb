/*
 * Key/value row type with no Table attribute, so sqlite-net names its table after the class.
 */
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities;


namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.DataSync.Entities
{
    public class KeyDataValueEntity : SQLiteEntity
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
