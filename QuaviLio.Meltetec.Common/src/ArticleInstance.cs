/*
 * Represents one article instance with its revision details, audio references, checksums, metrics
 * and a back-pointer to its owning set. Copy clones an instance along with its set, passing
 * dictionaries keyed by code into ArticleSet.Copy so that objects already cloned can be reused.
 * ToExternal builds a trimmed version for outside use. GetNext and GetPrevious walk to a
 * neighbouring set through the set and series back-pointers. Json.NET ShouldSerialize methods tie
 * checksum and metrics output to flags that are not serialized themselves.
 */
namespace QuaviLio.Meltetec.Common
{
  using Newtonsoft.Json;
  using System;
  using System.Collections.Generic;

  public class ArticleInstance
  {
    public string Code { get; set; }
    public string WhoRevised { get; set; }
    public DateTimeOffset WhenRevised { get; set; }
    public string Difficulty { get; set; }
    public int Length { get; set; }
    public int Order { get; set; }
    public List<string> Contributors { get; set; }
    /// <summary>
    /// Left out of the JSON when null, as is the cross-link code below.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string DiscussionArticleInstanceCode { get; set; }
    public string Notes { get; set; }

    [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
    public string AudioCrossLinkedBaseInstanceCode { get; set; }
    /// <summary>
    /// Derived from the base instance code, so it is kept out of the JSON.
    /// </summary>
    [JsonIgnore]
    public bool IsAudioCrossLinked { get { return !string.IsNullOrEmpty(this.AudioCrossLinkedBaseInstanceCode); } }
    public string AudioFilename { get; set; }
    public string AudioKey { get; set; }
    public string AudioFileChecksum { get; set; }
    public string ContentChecksum { get; set; }
    /// <summary>
    /// Json.NET finds these methods by naming convention, so both checksums are written only while
    /// ChecksumSerializationIsEnabled is true.
    /// </summary>
    public bool ShouldSerializeAudioFileChecksum() { return this.ChecksumSerializationIsEnabled; }
    public bool ShouldSerializeContentChecksum() { return this.ChecksumSerializationIsEnabled; }
    [JsonIgnore]
    public bool ChecksumSerializationIsEnabled { get; set; }
    public bool IsActive { get; set; }

    /// <summary>
    /// Content, the set link and the set code never appear in the JSON.
    /// </summary>
    [JsonIgnore]
    public string Content { get; set; }
    [JsonIgnore]
    public ArticleSet ArticleSet { get; set; }
    [JsonIgnore]
    public string ArticleSetCode { get; set; }

    public ArticleInstanceMetrics Metrics { get; set; }
    /// <summary>
    /// Metrics are written only when ArticleMetricsSerializationIsEnabled is true, and ToExternal
    /// sets it.
    /// </summary>
    public bool ShouldSerializeMetrics() { return this.ArticleMetricsSerializationIsEnabled; }
    [JsonIgnore]
    public bool ArticleMetricsSerializationIsEnabled { get; set; }

    /// <summary>
    /// Starts the copy with empty tracking dictionaries.
    /// </summary>
    public ArticleInstance Copy()
    {
      return this.Copy(null, null, null);
    }

    /// <summary>
    /// Scalar fields are copied, while the contributor list and the metrics get new objects. For
    /// the set, a set already in alreadyCopiedSets under its code is reused. Otherwise this new
    /// instance is registered under its code before ArticleSet.Copy receives the dictionaries.
    /// </summary>
    public ArticleInstance Copy(Dictionary<string, ArticleSeries> alreadyCopiedSeries, Dictionary<string, ArticleSet> alreadyCopiedSets, Dictionary<string, ArticleInstance> alreadyCopiedInstances)
    {
      var instance = new ArticleInstance()
        {
          Code = this.Code,
          ArticleSet = null,
          ArticleSetCode = this.ArticleSetCode,
          WhoRevised = this.WhoRevised,
          WhenRevised = this.WhenRevised,
          Difficulty = this.Difficulty,
          Length = this.Length,
          Order = this.Order,
          Contributors = (this.Contributors != null) ? new List<string>() : null,
          Notes = this.Notes,
          AudioCrossLinkedBaseInstanceCode = this.AudioCrossLinkedBaseInstanceCode,
          AudioFilename = this.AudioFilename,
          AudioFileChecksum = this.AudioFileChecksum,
          AudioKey = this.AudioKey,
          IsActive = this.IsActive,
          Content = this.Content,
          ContentChecksum = this.ContentChecksum,
          DiscussionArticleInstanceCode = this.DiscussionArticleInstanceCode,
          Metrics = (this.Metrics != null) ? this.Metrics.Copy() : null,
          ArticleMetricsSerializationIsEnabled = this.ArticleMetricsSerializationIsEnabled,
          ChecksumSerializationIsEnabled = this.ChecksumSerializationIsEnabled
        };

      if (alreadyCopiedSeries == null) alreadyCopiedSeries = new Dictionary<string, ArticleSeries>();
      if (alreadyCopiedSets == null) alreadyCopiedSets = new Dictionary<string, ArticleSet>();
      if (alreadyCopiedInstances == null) alreadyCopiedInstances = new Dictionary<string, ArticleInstance>();

      if (this.ArticleSet != null)
      {
        ArticleSet set = null;
        if ((alreadyCopiedSets != null) && alreadyCopiedSets.ContainsKey(this.ArticleSet.Code))
        {
          set = alreadyCopiedSets[this.ArticleSet.Code];
        }
        else
        {
          if (alreadyCopiedInstances == null) alreadyCopiedInstances = new Dictionary<string, ArticleInstance>();
          alreadyCopiedInstances[instance.Code] = instance;

          set = this.ArticleSet.Copy(alreadyCopiedSeries, alreadyCopiedSets, alreadyCopiedInstances);
        }
        instance.ArticleSet = set;
      }

      if (this.Contributors != null)
      {
        foreach (var contributor in this.Contributors)
        {
          instance.Contributors.Add(contributor);
        }
      }

      return instance;
    }

    /// <summary>
    /// Falls back to the owning set's notes when the instance has none, treating empty strings as
    /// missing. The result is therefore non-empty text or null.
    /// </summary>
    public string GetAggregatedNotes()
    {
      if (!string.IsNullOrEmpty(this.Notes)) return this.Notes;
      if ((this.ArticleSet != null) && !string.IsNullOrEmpty(this.ArticleSet.Notes)) return this.ArticleSet.Notes;
      return null;
    }

    public ArticleInstance GetPrevious()
    {
      return this.GetNextOrPrevious(-1);
    }

    public ArticleInstance GetNext()
    {
      return this.GetNextOrPrevious(1);
    }

    /// <summary>
    /// Moves to the neighbouring set in the series (direction -1 or 1) and picks the instance at
    /// the same position, clamped to that set's last instance. For example, take the instance at
    /// index 2 of set 3. GetNext looks at set 4, and if set 4 holds two instances it returns index
    /// 1. Returns null when back-pointers are missing or the step goes past either end of the
    /// series.
    /// </summary>
    private ArticleInstance GetNextOrPrevious(int direction)
    {
      if ((this.ArticleSet == null) || (this.ArticleSet.Series == null)) return null;
      var indexOfSet = this.ArticleSet.Series.ArticleSets.IndexOf(this.ArticleSet);
      var indexOfInstance = this.ArticleSet.Instances.IndexOf(this);

      var siblingSetIndex = indexOfSet + direction;
      if ((siblingSetIndex < 0) || (siblingSetIndex >= this.ArticleSet.Series.ArticleSets.Count)) return null;
      var siblingSet = this.ArticleSet.Series.ArticleSets[siblingSetIndex];

      var siblingInstanceIndex = indexOfInstance;
      if (siblingInstanceIndex >= siblingSet.Instances.Count) siblingInstanceIndex = siblingSet.Instances.Count - 1;

      return siblingSet.Instances[siblingInstanceIndex];
    }

    /// <summary>
    /// Leaves out Content, WhoRevised, WhenRevised, AudioKey and the set link. Contributors refers
    /// to the same list rather than a new one. Both serialization flags are switched on, so
    /// checksums and metrics are written.
    /// </summary>
    public ArticleInstance ToExternal()
    {
      var instance = new ArticleInstance()
        {
          // Note: We do not include the content.
          Code = this.Code,
          Notes = this.Notes,
          Order = this.Order,
          Length = this.Length,
          Difficulty = this.Difficulty,
          IsActive = this.IsActive,
          Contributors = this.Contributors,
          Metrics = (this.Metrics != null) ? this.Metrics.ToExternal() : null,
          AudioCrossLinkedBaseInstanceCode = this.AudioCrossLinkedBaseInstanceCode,
          AudioFilename = this.AudioFilename,
          AudioFileChecksum = this.AudioFileChecksum,
          ContentChecksum = this.ContentChecksum,
          DiscussionArticleInstanceCode = this.DiscussionArticleInstanceCode,
          ArticleMetricsSerializationIsEnabled = true,
          ChecksumSerializationIsEnabled = true
        };

      return instance;
    }
  }
}
