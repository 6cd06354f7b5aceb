/*
 * Pairs a user ID with that user's custom known kanji, held as one string.
 */
namespace QuaviLio.Meltetec.Common
{
    public class UserCustomKnownKanji
    {
        public string UserID { get; set; }

        public string KnownKanji { get; set; }
    }
}
