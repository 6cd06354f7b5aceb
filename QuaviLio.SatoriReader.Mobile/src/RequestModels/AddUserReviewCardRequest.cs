/*
 * Carries the identifiers, expression, definition and article code for one review card as plain
 * settable properties with no logic.
 */
using Newtonsoft.Json;

namespace QuaviLio.SatoriReader.Mobile.RequestModels
{
    public class AddUserReviewCardRequest
    {
        public string EntryID { get; set; }
        public string SenseID { get; set; }
        public string SentenceID { get; set; }
        public string Expression { get; set; }
        public string Definition { get; set; }
        public string ArticleCode { get; set; }
    }
}
