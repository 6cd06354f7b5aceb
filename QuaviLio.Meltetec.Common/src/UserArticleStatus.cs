/*
 * A user's difficulty rating, interest rating and read state for one article, identified by code.
 */
namespace QuaviLio.Meltetec.Common
{
    public class UserArticleStatus
    {
        public string UserID { get; set; }

        public string ArticleCode { get; set; }

        public int DifficultyRating { get; set; }

        public int InterestRating { get; set; }

        public ArticleReadState ReadState { get; set; }
    }
}
