/*
 * Stores a user's known-kanji string and copies it into a UserCustomKnownKanji.
 */
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [global::SQLite.Table("UserCustomKnownKanji")]
    public class UserCustomKnownKanjiEntity : SQLiteEntity
    {
        /// <summary>
        /// This index is not unique, so the schema itself allows several rows per user.
        /// </summary>
        [global::SQLite.Indexed]
        public string UserID { get; set; }

        public string KnownKanji { get; set; }

        public UserCustomKnownKanji ToUserCustomKnownKanji()
        {
            return new UserCustomKnownKanji()
            {
                UserID = UserID,
                KnownKanji = KnownKanji
            };
        }
    }
}
