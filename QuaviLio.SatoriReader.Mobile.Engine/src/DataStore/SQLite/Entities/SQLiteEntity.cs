/*
 * Shared base that gives each SQLite entity an auto-incremented integer primary key.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    public class SQLiteEntity
    {
        [global::SQLite.PrimaryKey, global::SQLite.AutoIncrement]
        public int? ID { get; set; }
    }
}
