/*
 * Computes a user's read progress for instances, sets and series from a list of per-article
 * statuses. The statuses are indexed by article code once. GetStatus for a series calls GetStatus
 * for each published set, which calls it for each active instance. The results roll up through the
 * merge methods of AggregatedArticleReadStatus.
 */
namespace QuaviLio.Meltetec.Common
{
  using System.Collections.Generic;
  using System.Linq;

  public class ArticleReadStatusAggregator
  {
    /// <summary>
    /// Keyed by ArticleCode and looked up with ArticleInstance.Code.
    /// </summary>
    private Dictionary<string, UserArticleStatus> statusesByInstanceCode;

    public ArticleReadStatusAggregator(IEnumerable<UserArticleStatus> statuses)
    {
      if (statuses != null)
      {
        // Keeps the first status for each code so that ToDictionary does not throw on duplicates.
        // A null list gives an empty map, which makes every active instance count as unread.
        var distinctStatuses = statuses.GroupBy(i => i.ArticleCode).Select(g => g.First());
        this.statusesByInstanceCode = distinctStatuses.ToDictionary(i => i.ArticleCode);
      }
      else
      {
        this.statusesByInstanceCode = new Dictionary<string, UserArticleStatus>();
      }
    }

    public AggregatedArticleReadStatus GetStatus(ArticleSeries series)
    {
      // An inactive series yields all zeros, and unpublished sets are skipped rather than counted.
      if (!series.IsActive)
      {
        return new AggregatedArticleReadStatus(ArticleResourceType.Series, 0, 0, 0, 0, 0, 0, false);
      }

      var activeSets = series.ArticleSets.Where(s => s.IsPublished);
      var aggregateStatus = new AggregatedArticleReadStatus(ArticleResourceType.Series);

      foreach (var set in activeSets)
      {
        var status = this.GetStatus(set);
        aggregateStatus.MergeArticleSetStatus(status);
      }

      return aggregateStatus;
    }

    public AggregatedArticleReadStatus GetStatus(ArticleSet set)
    {
      // An unpublished set yields zeros. A published set with no active instances also ends at
      // zeros, because no merge runs.
      if (!set.IsPublished)
      {
        return new AggregatedArticleReadStatus(ArticleResourceType.Set, 0, 0, 0, 0, 0, 0, false);
      }

      var activeInstances = set.Instances.Where(i => i.IsActive);
      var aggregateStatus = new AggregatedArticleReadStatus(ArticleResourceType.Set);

      foreach (var instance in activeInstances)
      {
        var status = this.GetStatus(instance);
        aggregateStatus.MergeArticleInstanceStatus(status);
      }

      return aggregateStatus;
    }

    public AggregatedArticleReadStatus GetStatus(ArticleInstance instance)
    {
      // Inactive instances count nowhere, and an active instance with no recorded status counts as
      // one unread instance. A recorded state sets exactly one instance count, and a state other
      // than these three gives all zeros.
      if (!instance.IsActive)
      {
        return new AggregatedArticleReadStatus(ArticleResourceType.Instance, 0, 0, 0, 0, 0, 0, false);
      }
      else if (!this.statusesByInstanceCode.ContainsKey(instance.Code))
      {
        return new AggregatedArticleReadStatus(ArticleResourceType.Instance, 1, 0, 0, 0, 0, 0, false);
      }

      var status = this.statusesByInstanceCode[instance.Code];

      return new AggregatedArticleReadStatus(ArticleResourceType.Instance,
                                             (status.ReadState == ArticleReadState.Unspecified) ? 1 : 0,
                                             0,
                                             (status.ReadState == ArticleReadState.Started) ? 1 : 0,
                                             0,
                                             (status.ReadState == ArticleReadState.Completed) ? 1 : 0,
                                             0,
                                             false);
    }

    /// <summary>
    /// Unlike GetStatus, ignores IsActive and returns the stored state, or Unspecified when none is
    /// recorded.
    /// </summary>
    public ArticleReadState GetReadState(ArticleInstance instance)
    {
      if (!this.statusesByInstanceCode.ContainsKey(instance.Code))
      {
        return ArticleReadState.Unspecified;
      }

      return this.statusesByInstanceCode[instance.Code].ReadState;
    }
  }
}
