/*
 * Builds a serializable tree of article series, sets and instances, filtered by visibility,
 * together with the image URL prefixes for series and sets. Build fills the tree with either
 * external versions or copies of the series, then relinks each set to its series and each instance
 * to its set.
 */
namespace QuaviLio.Meltetec.Common
{
  using Newtonsoft.Json;
  using Newtonsoft.Json.Converters;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public class ArticleHierarchy
  {
    public List<ArticleSeries> ArticleSeries { get; set; }
    public List<Contributor> Contributors { get; set; }
    public string ArticleSeriesImageUrlPrefix { get; set; }
    public string ArticleSetImageUrlPrefix { get; set; }
    /// <summary>
    /// StringEnumConverter makes the enum serialize as its name instead of its number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ResourceVisibility
    {
      Public,
      Private
    }
    public ResourceVisibility Visibility { get; set; }

    public static ArticleHierarchy Build(IEnumerable<ArticleSeries> allSeriesPublicAndPrivate, ResourceVisibility filter, string articleSeriesImageUrlPrefix, string articleSetImageUrlPrefix)
    {
      var hierarchy = new ArticleHierarchy();
      hierarchy.Visibility = filter;
      // Public maps each series through ToExternal and drops any that come back null, while
      // Private takes a Copy of each series. Any other cast enum value throws.
      if (filter == ResourceVisibility.Public)
      {
        hierarchy.ArticleSeries = allSeriesPublicAndPrivate.Select(s => s.ToExternal()).Where(s => (s != null)).ToList();
      }
      else if (filter == ResourceVisibility.Private)
      {
        hierarchy.ArticleSeries = allSeriesPublicAndPrivate.Select(s => s.Copy()).ToList();
      }
      else
      {
        throw new Exception($"Unexpected resource visibility: {filter}");
      }

      hierarchy.ArticleSeriesImageUrlPrefix = articleSeriesImageUrlPrefix;
      hierarchy.ArticleSetImageUrlPrefix = articleSetImageUrlPrefix;

      // Runs last so the new objects get back-pointers, which GetNext, GetPrevious and
      // GetAggregatedNotes on instances read.
      hierarchy.InitializeParentPointers();
      return hierarchy;
    }

    /// <summary>
    /// Expects ArticleSeries, and every nested ArticleSets and Instances list, to be non-null.
    /// </summary>
    public void InitializeParentPointers()
    {
      foreach (var series in this.ArticleSeries)
      {
        foreach (var set in series.ArticleSets)
        {
          set.Series = series;
          foreach (var instance in set.Instances)
          {
            instance.ArticleSet = set;
          }
        }
      }
    }
  }
}
