/*
 * Holds the metadata of an article set and its instances, and controls which of them Json.NET
 * writes through JsonIgnore attributes and ShouldSerialize methods. Copy makes a deep copy of the
 * set, its series and its instances. It passes three dictionaries keyed by code through the nested
 * Copy calls, so objects already copied are reused rather than copied again. ToExternal builds an
 * export copy that holds only active instances, with instance and checksum serialization switched
 * on. Publish state is computed from IsActive and the stored publish time compared with the
 * current UTC time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    public class ArticleSet
    {
        /// <summary>
        /// Key: Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Series associated with this instance.
        /// </summary>
        [JsonIgnore]
        public ArticleSeries Series { get; set; }

        [JsonIgnore]
        public string SeriesCode { get; set; }

        /// <summary>
        /// Contains instances
        /// </summary>
        public List<ArticleInstance> Instances { get; set; }

        /// <summary>
        /// Json.NET finds this method by its name pattern and writes Instances only while
        /// InstanceSerializationIsEnabled is true.
        /// </summary>
        public bool ShouldSerializeInstances()
        {
            return this.InstanceSerializationIsEnabled;
        }

        [JsonIgnore]
        public bool InstanceSerializationIsEnabled { get; set; }

        public List<string> InstanceCodes { get; set; }

        public string ImageName { get; set; }

        [JsonIgnore]
        public bool ImageIsAvailableLocally { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Notes { get; set; }

        public int Order { get; set; }

        public int EpisodeNumber { get; set; }

        public string ImageChecksum { get; set; }

        /// <summary>
        /// Same name-pattern hook as for Instances: ImageChecksum is written only while
        /// ChecksumSerializationIsEnabled is true.
        /// </summary>
        public bool ShouldSerializeImageChecksum()
        {
            return this.ChecksumSerializationIsEnabled;
        }

        [JsonIgnore]
        public bool ChecksumSerializationIsEnabled { get; set; }

        /// <summary>
        /// WhenPublished value that will be exposed to external consumers.
        /// </summary>
        public DateTimeOffset WhenPublished
        {
            // The getter passes the stored value and DateTimeUtilities.MinimumSafeDateTimeOffset
            // to DateTimeUtilities.Maximum; the raw value stays in the field, which IsPublished,
            // IsPrePublished and ToExternal read directly.
            get { return DateTimeUtilities.Maximum(whenPublished, DateTimeUtilities.MinimumSafeDateTimeOffset); }

            set { whenPublished = value; }
        }

        private DateTimeOffset whenPublished;

        public bool IsActive { get; set; }

        public bool IsFreeContent { get; set; }

        /// <summary>
        /// Content is considered beta if it's active, but not published yet.
        /// 
        /// Time-based pre-publishing of content is done automatically, in which case
        /// the content is not flagged as beta. Only manually pre-published content
        /// is marked as beta.
        /// </summary>
        public bool IsBetaContent { get; set; }

        [JsonIgnore]
        public bool IsPublished
        {
            // For an active set exactly one of IsPublished and IsPrePublished is true, and both
            // are false when inactive; each read takes UtcNow afresh, so the answer can change
            // between calls.
            get { return this.IsActive && this.whenPublished <= DateTimeOffset.UtcNow; }
        }

        /// <summary>
        /// The counterpart to IsPublished property. Pre-publishing refers to the process of giving a user access
        /// to content before it is actually published.
        /// </summary>
        [JsonIgnore]
        public bool IsPrePublished
        {
            get { return this.IsActive && this.whenPublished > DateTimeOffset.UtcNow; }
        }

        public ArticleSet Copy()
        {
            // Starts a fresh copy graph with no objects already copied.
            return this.Copy(null, null, null);
        }

        public ArticleSet Copy(
            Dictionary<string, ArticleSeries> alreadyCopiedSeries, 
            Dictionary<string, ArticleSet> alreadyCopiedSets, 
            Dictionary<string, ArticleInstance> alreadyCopiedInstances)
        {
            // Series starts null and the lists start empty so the steps below can fill them;
            // WhenPublished is read through the getter, so the copy stores the value
            // DateTimeUtilities.Maximum returned.
            var copy = new ArticleSet()
            {
                Code = this.Code,
                Series = null,
                SeriesCode = this.SeriesCode,
                Instances = this.Instances != null ? new List<ArticleInstance>() : null,
                InstanceCodes = this.InstanceCodes != null ? new List<string>() : null,
                ImageName = this.ImageName,
                ImageChecksum = this.ImageChecksum,
                ImageIsAvailableLocally = this.ImageIsAvailableLocally,
                Title = this.Title,
                Description = this.Description,
                Notes = this.Notes,
                Order = this.Order,
                EpisodeNumber = this.EpisodeNumber,
                WhenPublished = this.WhenPublished,
                IsActive = this.IsActive,
                IsFreeContent = this.IsFreeContent,
                IsBetaContent = this.IsBetaContent,
                InstanceSerializationIsEnabled = this.InstanceSerializationIsEnabled,
                ChecksumSerializationIsEnabled = this.ChecksumSerializationIsEnabled
            };

            // A top-level call passes no dictionaries, so empty ones are created here and then
            // handed down to every nested Copy.
            if (alreadyCopiedSeries == null)
                alreadyCopiedSeries = new Dictionary<string, ArticleSeries>();
            if (alreadyCopiedSets == null)
                alreadyCopiedSets = new Dictionary<string, ArticleSet>();
            if (alreadyCopiedInstances == null)
                alreadyCopiedInstances = new Dictionary<string, ArticleInstance>();

            // The copy is recorded under its code before the series and instances are copied, and
            // they receive the same dictionaries.
            alreadyCopiedSets[copy.Code] = copy;

            if (this.Series != null)
            {
                ArticleSeries seriesCopy = null;
                // A series already present in the dictionary is reused, so sets that share a
                // series still share one copy.
                if (alreadyCopiedSeries.ContainsKey(this.Series.Code))
                    seriesCopy = alreadyCopiedSeries[this.Series.Code];
                else
                    seriesCopy = this.Series.Copy(alreadyCopiedSeries, alreadyCopiedSets, alreadyCopiedInstances);

                copy.Series = seriesCopy;
            }

            if (this.Instances != null)
            {
                foreach (var instance in this.Instances)
                {
                    ArticleInstance instanceCopy = null;
                    if (alreadyCopiedInstances.ContainsKey(instance.Code))
                    {
                        instanceCopy = alreadyCopiedInstances[instance.Code];
                    }
                    else
                    {
                        // Each new instance copy is recorded by code after its Copy call returns,
                        // so an instance listed again in this set reuses that copy.
                        instanceCopy = instance.Copy(alreadyCopiedSeries, alreadyCopiedSets, alreadyCopiedInstances);
                        alreadyCopiedInstances[instanceCopy.Code] = instanceCopy;
                    }

                    copy.Instances.Add(instanceCopy);
                }
            }

            // Codes are strings, so copying the references into the new list leaves the two lists
            // independent.
            if (this.InstanceCodes != null)
            {
                foreach (var instanceCode in this.InstanceCodes)
                {
                    copy.InstanceCodes.Add(instanceCode);
                }
            }

            return copy;
        }

        /// <summary>
        /// Builds an export copy: Series, SeriesCode and IsBetaContent are not carried over,
        /// Instances is always a non-null list, and both serialization flags are forced on so
        /// instances and checksum are written.
        /// </summary>
        public ArticleSet ToExternal()
        {
            var copy = new ArticleSet()
            {
                Code = this.Code,
                Title = this.Title,
                Description = this.Description,
                Notes = this.Notes,
                Order = this.Order,
                EpisodeNumber = this.EpisodeNumber,

                // External has subset of instances
                Instances = new List<ArticleInstance>(),

                ImageName = this.ImageName,
                ImageChecksum = this.ImageChecksum,
                ImageIsAvailableLocally = this.ImageIsAvailableLocally,
                IsActive = this.IsActive,
                IsFreeContent = this.IsFreeContent,
                WhenPublished = this.whenPublished, // Do not use WhenPublished property (as that applies safeguard that format not supported everywhere), note this will never be in the future, though, since it is package export
                InstanceSerializationIsEnabled = true,
                ChecksumSerializationIsEnabled = true
            };

            if (this.Instances != null)
            {
                foreach (var instance in this.Instances)
                {
                    // Inactive instances are left out; each kept one is converted through its own
                    // ToExternal.
                    if (instance.IsActive)
                    {
                        var instanceCopy = instance.ToExternal();
                        copy.Instances.Add(instanceCopy);
                    }
                }
            }

            return copy;
        }
    }
}
