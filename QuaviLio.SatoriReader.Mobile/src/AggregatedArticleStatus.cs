/*
 * Holds one article's average difficulty and interest ratings, each paired with the number of
 * votes behind it.
 */
namespace QuaviLio.SatoriReader.Mobile
{
    public class AggregatedArticleStatus
    {
        public string ArticleCode { get; set; }
        public double AverageDifficulty { get; set; }
        public int DifficultyVotes { get; set; }
        public double AverageInterest { get; set; }
        public int InterestVotes { get; set; }
    }
}
