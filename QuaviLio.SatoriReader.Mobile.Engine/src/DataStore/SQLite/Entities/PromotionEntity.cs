/*
 * Persists promotions as rows in table Promotion and converts them to and from the Promotion
 * model. Collection fields are flattened to comma-separated text on the way in and split back on
 * the way out. The platform set is stored as the integer value of its flags enum.
 */
using System;
using System.Collections.Generic;
using QuaviLio.Meltetec.Common;
using SQLite;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities
{
    [Table("Promotion")]
    public class PromotionEntity : SQLiteEntity
    {
        /// <summary>
        /// Code alone forms the unique LogicalKey index, so at most one row exists per promotion
        /// code.
        /// </summary>
        [Indexed(Name = "LogicalKey", Order = 1, Unique = true)]
        public string Code { get; set; }

        public DateTimeOffset WhenStarts { get; set; }

        public DateTimeOffset WhenEnds { get; set; }

        public int Version { get; set; }

        public int Priority { get; set; }

        /// <summary>
        /// Integer value of the PromotionPlatform flags; a combination whose bits are 1 and 4 is
        /// stored as 5 and cast back to the same combination.
        /// </summary>
        public int TargetPlatformsFlags { get; set; }

        public bool RestrictToNonSubscribers { get; set; }

        /// <summary>
        /// The three comma-separated columns hold string lists. ToPromotion splits them with
        /// FromCommaSeparatedString and FromPromotion joins them with ToCommaSeparatedString,
        /// passing the same true argument each time.
        /// </summary>
        public string RestrictToUserIDsCommaSeparated { get; set; }

        public string AlwaysShowToUserIDsCommaSeparated { get; set; }

        public string PrimaryCallToActionHtml { get; set; }

        public string DiscountAppliedHtml { get; set; }

        public string WebResourcesCommaSeparated { get; set; }

        public Promotion ToPromotion()
        {
            var promotion = new Promotion()
            {
                Code = Code,
                WhenStarts = WhenStarts,
                WhenEnds = WhenEnds,
                Version = Version,
                Priority = Priority,
                RestrictToNonSubscribers = RestrictToNonSubscribers,
                RestrictToUserIDs = RestrictToUserIDsCommaSeparated.FromCommaSeparatedString(true),
                AlwaysShowToUserIDs = AlwaysShowToUserIDsCommaSeparated.FromCommaSeparatedString(true),
                TargetPlatforms = (PromotionPlatform)TargetPlatformsFlags,
                PrimaryCallToActionHtml = PrimaryCallToActionHtml,
                DiscountAppliedHtml = DiscountAppliedHtml,
                WebResources = WebResourcesCommaSeparated.FromCommaSeparatedString(true)
            };

            return promotion;
        }

        public static PromotionEntity FromPromotion(Promotion promotion)
        {
            // The casts to IEnumerable<string> hand each model collection to
            // ToCommaSeparatedString as a plain string sequence.
            var promotionEntity = new PromotionEntity()
            {
                Code = promotion.Code,
                WhenStarts = promotion.WhenStarts,
                WhenEnds = promotion.WhenEnds,
                Version = promotion.Version,
                Priority = promotion.Priority,
                RestrictToNonSubscribers = promotion.RestrictToNonSubscribers,
                RestrictToUserIDsCommaSeparated = ((IEnumerable<string>)promotion.RestrictToUserIDs).ToCommaSeparatedString(true),
                AlwaysShowToUserIDsCommaSeparated = ((IEnumerable<string>)promotion.AlwaysShowToUserIDs).ToCommaSeparatedString(true),
                TargetPlatformsFlags = (int)promotion.TargetPlatforms,
                PrimaryCallToActionHtml = promotion.PrimaryCallToActionHtml,
                DiscountAppliedHtml = promotion.DiscountAppliedHtml,
                WebResourcesCommaSeparated = ((IEnumerable<string>)promotion.WebResources).ToCommaSeparatedString(true)
            };

            return promotionEntity;
        }
    }
}
