/*
 * Describes a promotion with a start and end time, target platforms, user restrictions, a priority
 * and version, and HTML and resources for display. The code itself checks two things, whether a
 * platform is targeted and whether now falls inside the time window. Copy returns a copy whose
 * lists are independent of the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaviLio.Meltetec.Common
{
    public class Promotion
    {
        public string Code { get; set; }

        public DateTimeOffset WhenStarts { get; set; }

        public DateTimeOffset WhenEnds { get; set; }

        public int Version { get; set; }

        public int Priority { get; set; }

        public PromotionPlatform TargetPlatforms { get; set; }

        public bool RestrictToNonSubscribers { get; set; }

        public List<string> RestrictToUserIDs { get; set; }

        public List<string> AlwaysShowToUserIDs { get; set; }

        public string PrimaryCallToActionHtml { get; set; }

        public string DiscountAppliedHtml { get; set; }

        public List<string> WebResources { get; set; }

        public string Token { get; set; }

        /// <summary>
        /// TargetPlatforms is combined bitwise, and the result is true only when every bit of the
        /// given platform is set; with targets A|B, A matches while A|C does not, and a zero
        /// platform always matches.
        /// </summary>
        public bool IsMatchForPlatform(PromotionPlatform platform)
        {
            return (this.TargetPlatforms & platform) == platform;
        }

        public bool IsActive
        {
            // Both ends of the window are inclusive, and each comparison reads UtcNow separately.
            get { return this.WhenStarts <= DateTimeOffset.UtcNow && this.WhenEnds >= DateTimeOffset.UtcNow; }
        }

        /// <summary>
        /// Lists are rebuilt with ToList, so adding to the copy's lists leaves the original's
        /// unchanged; strings, dates and flags are assigned directly.
        /// </summary>
        public Promotion Copy()
        {
            // A null list stays null in the copy.
            return new Promotion()
            {
                Code = this.Code,
                WhenStarts = this.WhenStarts,
                WhenEnds = this.WhenEnds,
                AlwaysShowToUserIDs = this.AlwaysShowToUserIDs?.ToList(),
                RestrictToUserIDs = this.RestrictToUserIDs?.ToList(),
                WebResources = this.WebResources?.ToList(),
                DiscountAppliedHtml = this.DiscountAppliedHtml,
                PrimaryCallToActionHtml = this.PrimaryCallToActionHtml,
                Priority = this.Priority,
                RestrictToNonSubscribers = this.RestrictToNonSubscribers,
                TargetPlatforms = this.TargetPlatforms,
                Token = this.Token,
                Version = this.Version
            };
        }
    }
}
