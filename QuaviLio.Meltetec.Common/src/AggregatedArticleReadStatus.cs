/*
 * Holds read-progress counts for an article instance, set or series, counting instances and sets
 * that are unread, started or completed. Instance-level objects are merged into a set object, and
 * set objects are merged into a series object, so totals roll up one level at a time. Each merge
 * method throws if it is called on an object of the wrong Type.
 */
namespace QuaviLio.Meltetec.Common
{
  using System;

  public class AggregatedArticleReadStatus
  {
    public ArticleResourceType Type { get; private set; }
    public int UnreadInstances { get; private set; }
    public int UnreadSets { get; private set; }
    public int StartedInstances { get; private set; }
    public int StartedSets { get; private set; }
    public int CompletedInstances { get; private set; }
    public int CompletedSets { get; private set; }
    public bool ContainsMultipleEditions { get; private set; }
    /// <summary>
    /// Counts sets only, so it is 0 for instance-level objects, whose set counts are built as zero
    /// by ArticleReadStatusAggregator.
    /// </summary>
    public int TotalSets { get { return this.UnreadSets + this.StartedSets + this.CompletedSets; } }

    public AggregatedArticleReadStatus(ArticleResourceType type)
    {
      this.Type = type;
      this.UnreadInstances = 0;
      this.UnreadSets = 0;
      this.StartedInstances = 0;
      this.StartedSets = 0;
      this.CompletedInstances = 0;
      this.CompletedSets = 0;
      this.ContainsMultipleEditions = false;
    }

    public AggregatedArticleReadStatus(ArticleResourceType type, int unreadInstances, int unreadSets, int startedInstances, int startedSets, int completedInstances, int completedSets, bool containsMultipleEditions)
    {
      this.Type = type;
      this.UnreadInstances = unreadInstances;
      this.UnreadSets = unreadSets;
      this.StartedInstances = startedInstances;
      this.StartedSets = startedSets;
      this.CompletedInstances = completedInstances;
      this.CompletedSets = completedSets;
      this.ContainsMultipleEditions = containsMultipleEditions;
    }

    /// <summary>
    /// Instance counts accumulate, but the set counts are recomputed after each merge so that
    /// exactly one of them is 1. Completed wins over started, and started wins over unread. For
    /// example, merging an unread instance gives UnreadSets 1. Merging a started one after it gives
    /// StartedSets 1 and UnreadSets 0, and the total of two instances sets
    /// ContainsMultipleEditions. A set that is never merged keeps all zeros.
    /// </summary>
    public void MergeArticleInstanceStatus(AggregatedArticleReadStatus instance)
    {
      if (this.Type != ArticleResourceType.Set)
      {
        throw new InvalidOperationException($"This method can only be called on an article resource status object of type: {ArticleResourceType.Set}.");
      }

      this.UnreadInstances += instance.UnreadInstances;
      this.StartedInstances += instance.StartedInstances;
      this.CompletedInstances += instance.CompletedInstances;
      this.UnreadSets = (this.StartedInstances == 0 && this.CompletedInstances == 0) ? 1 : 0;
      this.StartedSets = (this.StartedInstances > 0 && this.CompletedInstances == 0) ? 1 : 0;
      this.CompletedSets = (this.CompletedInstances > 0) ? 1 : 0;
      this.ContainsMultipleEditions = (this.UnreadInstances + this.StartedInstances + this.CompletedInstances) > 1;
    }

    /// <summary>
    /// Adds every count, so a series holds the totals of its sets, and the multiple-editions flag
    /// turns true once any merged set has it.
    /// </summary>
    public void MergeArticleSetStatus(AggregatedArticleReadStatus set)
    {
      if (this.Type != ArticleResourceType.Series)
      {
        throw new InvalidOperationException($"This method can only be called on an article resource status object of type: {ArticleResourceType.Series}.");
      }

      this.UnreadInstances += set.UnreadInstances;
      this.StartedInstances += set.StartedInstances;
      this.CompletedInstances += set.CompletedInstances;
      this.UnreadSets += set.UnreadSets;
      this.StartedSets += set.StartedSets;
      this.CompletedSets += set.CompletedSets;
      this.ContainsMultipleEditions = (this.ContainsMultipleEditions || set.ContainsMultipleEditions);
    }
  }
}
