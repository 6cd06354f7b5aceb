/*
 * Builds the CSS class strings and picks the image file for tiles that show article series, at
 * four display breakpoints. The constructor stores the series list and the grouping mode, then
 * builds the groups once. With no grouping, each series supplies its own width and aspect ratio
 * for each breakpoint. With difficulty grouping, the layout comes from the series' position in its
 * group and from whether that group has an odd number of members. The two public CSS methods each
 * join four per-breakpoint lookups into one space-separated string, and the grouped lookups go
 * through a dictionary keyed by series code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    public class ArticleSeriesTileLayoutHelper
    {
        /// <summary>
        /// Maps each series code to the list object of its group, the same instance held in
        /// GroupedSeries, so count and index lookups read one shared list; a duplicate code makes
        /// Dictionary.Add throw during construction.
        /// </summary>
        private Dictionary<string, List<ArticleSeries>> groupsBySeriesCode;

        public List<ArticleSeries> UserAccessibleSeries { get; private set; }
        /// <summary>
        /// One list per group: in None mode a single group with all series in input order, in
        /// Difficulty mode one group per normalized difficulty name; stays null if the constructor
        /// got a null list.
        /// </summary>
        public List<List<ArticleSeries>> GroupedSeries { get; private set; }
        public SeriesGrouping GroupedBy { get; private set; }

        /// <summary>
        /// GroupedBy must be assigned before InitializeGroups runs, since the grouping branches on
        /// it; groups are built only here, so later changes to the list are not reflected in the
        /// layout.
        /// </summary>
        public ArticleSeriesTileLayoutHelper(List<ArticleSeries> userAccessibleSeries, SeriesGrouping groupBy)
        {
            GroupedBy = groupBy;
            UserAccessibleSeries = userAccessibleSeries;

            InitializeGroups();
        }

        /// <summary>
        /// Chooses the image variant whose shape matches the tile at this breakpoint, falling back
        /// to the 2x1 image for unlisted ratios; e.g. in grouped mode the first of three series at
        /// Large resolves to 4x1 and so returns ImageName4x1.
        /// </summary>
        public string GetImageFilename(ArticleSeries series, DisplayBreakpoint breakpoint)
        {
            var aspectRatio = GetTileAspectRatio(series, breakpoint);

            switch (aspectRatio)
            {
                case ArticleSeriesTileAspectRatio.AspectRatio1x1:
                    return series.ImageName1x1;
                case ArticleSeriesTileAspectRatio.AspectRatio2x1:
                    return series.ImageName2x1;
                case ArticleSeriesTileAspectRatio.AspectRatio4x1:
                    return series.ImageName4x1;
                case ArticleSeriesTileAspectRatio.AspectRatio6x1:
                    return series.ImageName6x1;
                default:
                    return series.ImageName2x1;
            }
        }

        /// <summary>
        /// Example in grouped mode for the second series of a three-member group: Default gives
        /// Full, Small gives Full, Medium and Large give Half, producing "tile-w tile-u-1-1
        /// tile-u-sm-1-1 tile-u-md-1-2 tile-u-lg-1-2".
        /// </summary>
        public string GetTileWidthCssClasses(ArticleSeries series)
        {
            var widths = "tile-w " +
                         GetTileWidthCssClass("tile-u-", GetTileWidth(series, DisplayBreakpoint.Default)) + " " +
                         GetTileWidthCssClass("tile-u-sm-", GetTileWidth(series, DisplayBreakpoint.Small)) + " " +
                         GetTileWidthCssClass("tile-u-md-", GetTileWidth(series, DisplayBreakpoint.Medium)) + " " +
                         GetTileWidthCssClass("tile-u-lg-", GetTileWidth(series, DisplayBreakpoint.Large));

            return widths;
        }

        /// <summary>
        /// Turns a width into a fraction suffix after the prefix; any width not listed renders as
        /// full width "1-1".
        /// </summary>
        private string GetTileWidthCssClass(string prefix, ArticleSeriesTileWidth width)
        {
            switch (width)
            {
                case ArticleSeriesTileWidth.Full:
                    return prefix + "1-1";
                case ArticleSeriesTileWidth.Half:
                    return prefix + "1-2";
                case ArticleSeriesTileWidth.Quarter:
                    return prefix + "1-4";
                default:
                    return prefix + "1-1";
            }
        }

        /// <summary>
        /// Same four breakpoints as the width classes; for the first of three grouped series this
        /// yields "tile-ar ar-2-1 ar-sm-2-1 ar-md-4-1 ar-lg-4-1".
        /// </summary>
        public string GetTileAspectRatioCssClasses(ArticleSeries series)
        {
            var ratios = "tile-ar " +
                         GetTileAspectRatioCssClass("ar-", GetTileAspectRatio(series, DisplayBreakpoint.Default)) + " " +
                         GetTileAspectRatioCssClass("ar-sm-", GetTileAspectRatio(series, DisplayBreakpoint.Small)) + " " +
                         GetTileAspectRatioCssClass("ar-md-", GetTileAspectRatio(series, DisplayBreakpoint.Medium)) + " " +
                         GetTileAspectRatioCssClass("ar-lg-", GetTileAspectRatio(series, DisplayBreakpoint.Large));

            return ratios;
        }

        /// <summary>
        /// Any ratio not listed renders as "2-1", matching the 2x1 fallback in GetImageFilename.
        /// </summary>
        private string GetTileAspectRatioCssClass(string prefix, ArticleSeriesTileAspectRatio ratio)
        {
            switch (ratio)
            {
                case ArticleSeriesTileAspectRatio.AspectRatio1x1:
                    return prefix + "1-1";
                case ArticleSeriesTileAspectRatio.AspectRatio2x1:
                    return prefix + "2-1";
                case ArticleSeriesTileAspectRatio.AspectRatio4x1:
                    return prefix + "4-1";
                case ArticleSeriesTileAspectRatio.AspectRatio6x1:
                    return prefix + "6-1";
                default:
                    return prefix + "2-1";
            }
        }

        /// <summary>
        /// In None mode the series' own settings apply, and the Default breakpoint or any unlisted
        /// one reads TileAspectRatioDefault.
        /// </summary>
        private ArticleSeriesTileAspectRatio GetTileAspectRatio(ArticleSeries series, DisplayBreakpoint breakpoint)
        {
            if (GroupedBy == SeriesGrouping.None)
            {
                switch (breakpoint)
                {
                    case DisplayBreakpoint.Small:
                        return series.TileAspectRatioSmall;
                    case DisplayBreakpoint.Medium:
                        return series.TileAspectRatioMedium;
                    case DisplayBreakpoint.Large:
                        return series.TileAspectRatioLarge;
                    default:
                        return series.TileAspectRatioDefault;
                }
            }

            // An odd-sized group puts its first member on a row of its own at Medium and Large so
            // the rest pair up; group of 3 gives index 0 a 4x1 tile and indices 1 and 2 2x1 tiles,
            // while a group of 4 gives all four 2x1.
            var seriesIndexWithinGroup = GetIndexWithinGroup(series);
            var hasOddGroupCount = (GetGroupCount(series)%2) == 1;

            switch (breakpoint)
            {
                case DisplayBreakpoint.Large:
                    if (hasOddGroupCount && seriesIndexWithinGroup == 0)
                        return ArticleSeriesTileAspectRatio.AspectRatio4x1;
                    return ArticleSeriesTileAspectRatio.AspectRatio2x1;
                case DisplayBreakpoint.Medium:
                    if (hasOddGroupCount && seriesIndexWithinGroup == 0)
                        return ArticleSeriesTileAspectRatio.AspectRatio4x1;
                    return ArticleSeriesTileAspectRatio.AspectRatio2x1;
                case DisplayBreakpoint.Small:
                    return ArticleSeriesTileAspectRatio.AspectRatio2x1;
            }

            // Reached for the Default breakpoint in grouped mode, which has no case above.
            return ArticleSeriesTileAspectRatio.AspectRatio2x1;
        }

        /// <summary>
        /// Mirrors GetTileAspectRatio so shape and width agree: a 4x1 tile is Full width and a 2x1
        /// tile is Half at Medium and Large, while Small is always Full.
        /// </summary>
        private ArticleSeriesTileWidth GetTileWidth(ArticleSeries series, DisplayBreakpoint breakpoint)
        {
            if (GroupedBy == SeriesGrouping.None)
            {
                switch (breakpoint)
                {
                    case DisplayBreakpoint.Small:
                        return series.TileWidthSmall;
                    case DisplayBreakpoint.Medium:
                        return series.TileWidthMedium;
                    case DisplayBreakpoint.Large:
                        return series.TileWidthLarge;
                    default:
                        return series.TileWidthDefault;
                }
            }

            var seriesIndexWithinGroup = GetIndexWithinGroup(series);
            var hasOddGroupCount = (GetGroupCount(series)%2) == 1;

            switch (breakpoint)
            {
                case DisplayBreakpoint.Large:
                    if (hasOddGroupCount && seriesIndexWithinGroup == 0)
                        return ArticleSeriesTileWidth.Full;
                    return ArticleSeriesTileWidth.Half;
                case DisplayBreakpoint.Medium:
                    if (hasOddGroupCount && seriesIndexWithinGroup == 0)
                        return ArticleSeriesTileWidth.Full;
                    return ArticleSeriesTileWidth.Half;
                case DisplayBreakpoint.Small:
                    return ArticleSeriesTileWidth.Full;
            }

            // Reached for the Default breakpoint in grouped mode, giving full width.
            return ArticleSeriesTileWidth.Full;
        }

        private int GetGroupCount(ArticleSeries series)
        {
            return GetGroup(series).Count;
        }

        private int GetIndexWithinGroup(ArticleSeries series)
        {
            // IndexOf returns -1 when the series is not found in its group, which counts as not
            // being the first member.
            return GetGroup(series).IndexOf(series);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a series whose code was not in the constructor's list,
        /// and fails if the dictionary was never built because that list was null.
        /// </summary>
        private List<ArticleSeries> GetGroup(ArticleSeries series)
        {
            return this.groupsBySeriesCode[series.Code];
        }

        private void InitializeGroups()
        {
            // With a null list, GroupedSeries and the code dictionary stay null.
            if(UserAccessibleSeries == null)
                return;

            // Make sure there is a group name for each series.
            foreach (var series in UserAccessibleSeries)
            {
                // Writes the default name into the caller's series objects, in every grouping
                // mode; it also ensures ToLowerInvariant below never sees null.
                if (series.DifficultyGroupName == null)
                    series.DifficultyGroupName = "Assorted";
            }

            var groups = new List<List<ArticleSeries>>();

            if (GroupedBy == SeriesGrouping.None)
            {
                // None mode keeps one group in input order, so GetGroup still resolves for every
                // code.
                groups.Add(new List<ArticleSeries>());
                groups[0].AddRange(UserAccessibleSeries);
            }
            else if (GroupedBy == SeriesGrouping.Difficulty)
            {
                // For the difficulty grouping, we always show from easiest to hardest,
                // regardless of whatever the JSON configuration is.
                var seriesGroupedByDifficulty =
                    from i in UserAccessibleSeries
                    group i by i.DifficultyGroupName.ToLowerInvariant().Trim()
                    into g
                    orderby (g.Key == "easiest" ? 0 : g.Key == "easier" ? 1 : g.Key == "intermediate" ? 2 : g.Key == "harder" ? 3 : g.Key == "hardest" ? 4 : g.Key == "assorted" ? 5 : 5)
                    select g;

                // Difficulty names are lowercased and trimmed before grouping, so " Easier" and
                // "easier" share a group; the five named levels rank 0 to 4 and any other name,
                // "assorted" included, ranks 5, with ties kept in first-seen order; inside each
                // group the series are sorted by DifficultyGroupOrder ascending, equal values
                // keeping input order.
                foreach (var difficultyGroup in seriesGroupedByDifficulty)
                {
                    var sortedGroup = (from i in difficultyGroup
                                       orderby i.DifficultyGroupOrder
                                       select i).ToList();

                    groups.Add(sortedGroup);
                }
            }
            else
            {
                // Any grouping value other than None or Difficulty fails construction.
                throw new InvalidOperationException("Unexpected group-by setting.");
            }

            this.GroupedSeries = groups;

            // Filled from the same list instances as GroupedSeries, so both views stay consistent.
            this.groupsBySeriesCode = new Dictionary<string, List<ArticleSeries>>();

            foreach (var group in this.GroupedSeries)
            {
                foreach (var item in group)
                {
                    this.groupsBySeriesCode.Add(item.Code, group);
                }
            }

        }
    }
}
