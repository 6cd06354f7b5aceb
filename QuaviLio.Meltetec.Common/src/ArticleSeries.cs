/*
 * Holds one series record and builds two derived forms of it: a deep copy and a public projection.
 * Json.NET calls the ShouldSerialize methods while writing, and they read two flags that are
 * themselves kept out of the JSON, so the output depends on the flags of the instance being
 * written. Copy hands three shared dictionaries, keyed by code, to each set's own Copy. ToExternal
 * keeps published sets, maps each through the set's ToExternal and turns both flags on.
 */
namespace QuaviLio.Meltetec.Common
{
  using Newtonsoft.Json;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  /// <summary>
  /// A series of sets; ArticleSets goes to JSON only when its flag is set, and image checksums only
  /// when theirs is.
  /// </summary>
  public class ArticleSeries
  {
    public string Code { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public int Order { get; set; }
    public string DifficultyGroupName { get; set; }
    public int DifficultyGroupOrder { get; set; }
    public bool IsOngoing { get; set; }
    public string ReleaseSchedule { get; set; }

    /// <summary>
    /// Holds full set objects, while ArticleSetCodes holds plain codes; Copy duplicates both lists,
    /// but ToExternal fills only this one and leaves ArticleSetCodes null.
    /// </summary>
    public List<ArticleSet> ArticleSets { get; set; }
    /// <summary>
    /// Json.NET pairs this method with ArticleSets by its name, ShouldSerialize plus the property
    /// name, so renaming either side breaks the pairing.
    /// </summary>
    public bool ShouldSerializeArticleSets() { return this.ArticleSetSerializationIsEnabled; }
    [JsonIgnore]
    public bool ArticleSetSerializationIsEnabled { get; set; }

    public List<string> ArticleSetCodes { get; set; }
    public bool IsActive { get; set; }
    public string ImageName1x1 { get; set; }
    public string ImageName2x1 { get; set; }
    public string ImageName4x1 { get; set; }
    public string ImageName6x1 { get; set; }
    public string ImageChecksum1x1 { get; set; }
    public string ImageChecksum2x1 { get; set; }
    public string ImageChecksum4x1 { get; set; }
    public string ImageChecksum6x1 { get; set; }
    /// <summary>
    /// All four checksum methods read one flag, so the checksums are written together or not at
    /// all; the image names have no such method, so this flag does not govern them.
    /// </summary>
    public bool ShouldSerializeImageChecksum1x1() { return this.ChecksumSerializationIsEnabled; }
    public bool ShouldSerializeImageChecksum2x1() { return this.ChecksumSerializationIsEnabled; }
    public bool ShouldSerializeImageChecksum4x1() { return this.ChecksumSerializationIsEnabled; }
    public bool ShouldSerializeImageChecksum6x1() { return this.ChecksumSerializationIsEnabled; }
    [JsonIgnore]
    public bool ChecksumSerializationIsEnabled { get; set; }
    public ArticleSeriesTileWidth TileWidthDefault { get; set; }
    public ArticleSeriesTileWidth TileWidthSmall { get; set; }
    public ArticleSeriesTileWidth TileWidthMedium { get; set; }
    public ArticleSeriesTileWidth TileWidthLarge { get; set; }
    public ArticleSeriesTileAspectRatio TileAspectRatioDefault { get; set; }
    public ArticleSeriesTileAspectRatio TileAspectRatioSmall { get; set; }
    public ArticleSeriesTileAspectRatio TileAspectRatioMedium { get; set; }
    public ArticleSeriesTileAspectRatio TileAspectRatioLarge { get; set; }

    /// <summary>
    /// Each null passed here makes the overload below build a fresh empty dictionary.
    /// </summary>
    public ArticleSeries Copy()
    {
      return this.Copy(null, null, null);
    }

    /// <summary>
    /// The dictionaries map codes to copies already made, so a set reachable twice is copied once
    /// and reused.
    /// </summary>
    public ArticleSeries Copy(Dictionary<string, ArticleSeries> alreadyCopiedSeries, Dictionary<string, ArticleSet> alreadyCopiedSets, Dictionary<string, ArticleInstance> alreadyCopiedInstances)
    {
      // The two lists start empty when the source has a list and stay null when it has none, so
      // the copy keeps the null-versus-empty difference; both flags carry over, so the copy
      // serializes like its source.
      var series = new ArticleSeries()
        {
          Code = this.Code,
          Title = this.Title,
          Description = this.Description,
          Order = this.Order,
          DifficultyGroupName = this.DifficultyGroupName,
          DifficultyGroupOrder = this.DifficultyGroupOrder,
          IsOngoing = this.IsOngoing,
          ReleaseSchedule = this.ReleaseSchedule,
          ImageName1x1 = this.ImageName1x1,
          ImageName2x1 = this.ImageName2x1,
          ImageName4x1 = this.ImageName4x1,
          ImageName6x1 = this.ImageName6x1,
          ImageChecksum1x1 = this.ImageChecksum1x1,
          ImageChecksum2x1 = this.ImageChecksum2x1,
          ImageChecksum4x1 = this.ImageChecksum4x1,
          ImageChecksum6x1 = this.ImageChecksum6x1,
          TileWidthDefault = this.TileWidthDefault,
          TileWidthSmall = this.TileWidthSmall,
          TileWidthMedium = this.TileWidthMedium,
          TileWidthLarge = this.TileWidthLarge,
          TileAspectRatioDefault = this.TileAspectRatioDefault,
          TileAspectRatioSmall = this.TileAspectRatioSmall,
          TileAspectRatioMedium = this.TileAspectRatioMedium,
          TileAspectRatioLarge = this.TileAspectRatioLarge,
          ArticleSets = (this.ArticleSets != null) ? new List<ArticleSet>() : null,
          ArticleSetCodes = (this.ArticleSetCodes != null) ? new List<string>() : null,
          IsActive = this.IsActive,
          ArticleSetSerializationIsEnabled = this.ArticleSetSerializationIsEnabled,
          ChecksumSerializationIsEnabled = this.ChecksumSerializationIsEnabled
        };

      // The same dictionary objects are passed to each set's Copy, so entries added during one set
      // copy are seen by later lookups here; a null Code makes the registration below throw
      // ArgumentNullException.
      if (alreadyCopiedSeries == null) alreadyCopiedSeries = new Dictionary<string, ArticleSeries>();
      if (alreadyCopiedSets == null) alreadyCopiedSets = new Dictionary<string, ArticleSet>();
      if (alreadyCopiedInstances == null) alreadyCopiedInstances = new Dictionary<string, ArticleInstance>();
      // Registered before copying sets so a set copy that reaches back to this series reuses it.
      alreadyCopiedSeries[series.Code] = series;

      if (this.ArticleSets != null)
      {
        foreach (var set in this.ArticleSets)
        {
          ArticleSet setCopy = null;
          // Example: for source sets [A, A] the first A is copied and stored, and the second finds
          // that entry, so both slots in the copy hold one object even when the source held two
          // distinct objects with that code. A null set Code throws here, as ContainsKey rejects
          // null keys.
          if (alreadyCopiedSets.ContainsKey(set.Code))
          {
            setCopy = alreadyCopiedSets[set.Code];
          }
          else
          {
            setCopy = set.Copy(alreadyCopiedSeries, alreadyCopiedSets, alreadyCopiedInstances);
            // Keyed after copying so later sets with the same code in this series reuse this copy.
            alreadyCopiedSets[setCopy.Code] = setCopy;
          }
          // Added whether reused or new, so the copy's list keeps the source's length and order.
          series.ArticleSets.Add(setCopy);
        }
      }

      // Adding each code gives the copy its own list with the same entries, so later changes to
      // either list leave the other alone.
      if (this.ArticleSetCodes != null)
      {
        foreach (var setCode in this.ArticleSetCodes)
        {
          series.ArticleSetCodes.Add(setCode);
        }
      }

      return series;
    }

    /// <summary>
    /// Returns null when inactive or when no set is published; callers drop the null.
    /// </summary>
    public ArticleSeries ToExternal()
    {
      // Checked first, so an inactive series returns null even when it has published sets.
      if (!this.IsActive) return null;
      // A null ArticleSets list also yields null here.
      if ((this.ArticleSets == null) || (this.ArticleSets.Where(s => s.IsPublished).Count() == 0)) return null;

      // Unlike Copy, this sets both flags to true whatever the source's flags are, so the public
      // JSON always carries the sets and the four checksums.
      var series = new ArticleSeries()
        {
          Code = this.Code,
          Title = this.Title,
          Description = this.Description,
          Order = this.Order,
          DifficultyGroupName = this.DifficultyGroupName,
          DifficultyGroupOrder = this.DifficultyGroupOrder,
          IsOngoing = this.IsOngoing,
          ReleaseSchedule = this.ReleaseSchedule,
          ArticleSets = new List<ArticleSet>(),
          IsActive = this.IsActive,
          ImageName1x1 = this.ImageName1x1,
          ImageName2x1 = this.ImageName2x1,
          ImageName4x1 = this.ImageName4x1,
          ImageName6x1 = this.ImageName6x1,
          ImageChecksum1x1 = this.ImageChecksum1x1,
          ImageChecksum2x1 = this.ImageChecksum2x1,
          ImageChecksum4x1 = this.ImageChecksum4x1,
          ImageChecksum6x1 = this.ImageChecksum6x1,
          TileWidthDefault = this.TileWidthDefault,
          TileWidthSmall = this.TileWidthSmall,
          TileWidthMedium = this.TileWidthMedium,
          TileWidthLarge = this.TileWidthLarge,
          TileAspectRatioDefault = this.TileAspectRatioDefault,
          TileAspectRatioSmall = this.TileAspectRatioSmall,
          TileAspectRatioMedium = this.TileAspectRatioMedium,
          TileAspectRatioLarge = this.TileAspectRatioLarge,
          ArticleSetSerializationIsEnabled = true,
          ChecksumSerializationIsEnabled = true
        };

      if (this.ArticleSets != null)
      {
        // Only published sets go out, each through its own public projection, in the original
        // order.
        foreach (var set in this.ArticleSets)
        {
          // Example: sets [A published, B not, C published] give a two-entry list, A then C; the
          // check at the top guarantees at least one entry.
          if (!set.IsPublished) continue;

          // The entry added is whatever the set's ToExternal returns, not the original set object.
          series.ArticleSets.Add(set.ToExternal());
        }
      }

      return series;
    }
  }
}
