/*
 * Carries rating and reading counts for one article instance, identified by Code, with nullable
 * averages. Copy and ToExternal each return a new object holding the same field values.
 */
namespace QuaviLio.Meltetec.Common
{
  public class ArticleInstanceMetrics
  {
    public string Code { get; set; }
    public double? AverageUserDifficultyRating { get; set; }
    public int TotalUserDifficultyRatings { get; set; }
    public double? AverageUserInterestRating { get; set; }
    public int TotalUserInterestRatings { get; set; }
    public int TotalStarted { get; set; }
    public int TotalCompleted { get; set; }
    public ArticleInstanceMetrics(string code)
    {
      this.Code = code;
    }

    /// <summary>
    /// Returns a separate object, so later edits to the copy leave the original untouched.
    /// ArticleInstance.Copy uses it.
    /// </summary>
    public ArticleInstanceMetrics Copy()
    {
      var metrics = new ArticleInstanceMetrics(this.Code);

      metrics.AverageUserDifficultyRating = this.AverageUserDifficultyRating;
      metrics.TotalUserDifficultyRatings = this.TotalUserDifficultyRatings;
      metrics.AverageUserInterestRating = this.AverageUserInterestRating;
      metrics.TotalUserInterestRatings = this.TotalUserInterestRatings;
      metrics.TotalStarted = this.TotalStarted;
      metrics.TotalCompleted = this.TotalCompleted;

      return metrics;
    }

    /// <summary>
    /// Used by ArticleInstance.ToExternal. It copies the same fields as Copy, so external output
    /// carries every metric.
    /// </summary>
    public ArticleInstanceMetrics ToExternal()
    {
      var metrics = new ArticleInstanceMetrics(this.Code);

      metrics.AverageUserDifficultyRating = this.AverageUserDifficultyRating;
      metrics.TotalUserDifficultyRatings = this.TotalUserDifficultyRatings;
      metrics.AverageUserInterestRating = this.AverageUserInterestRating;
      metrics.TotalUserInterestRatings = this.TotalUserInterestRatings;
      metrics.TotalStarted = this.TotalStarted;
      metrics.TotalCompleted = this.TotalCompleted;

      return metrics;
    }
  }
}
