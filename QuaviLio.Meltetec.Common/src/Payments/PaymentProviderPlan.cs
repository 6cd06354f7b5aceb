/*
 * Describes a provider subscription plan and works out its price and price text, with or without a
 * coupon. Prices are stored in whole US cents, and a coupon is applied in cents before conversion
 * to dollars. Every description goes through BillingFrequency and IntervalName, so an unrecognized
 * interval makes them all throw.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaviLio.Meltetec.Common.Payments
{
    public class PaymentProviderPlan
    {
        public PaymentProvider PaymentProvider { get; set; }

        [JsonProperty("id", Order = 1)]
        public string ID { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }
        public string SpecialDescription { get; set; }
        public string LocalizedPrice { get; set; }
        public string LocalizedIntroductoryPrice { get; set; }
        public bool HasIntroductoryPrice { get; set; }
        public int PriceInUnitedStatesCents { get; set; }
        public PaymentProviderPlanInterval Interval { get; set; }
        public int IntervalCount { get; set; }
        public Dictionary<string, string> Metadata { get; set; }
        public int Order { get; set; }
        public DateTimeOffset AvailableFrom { get; set; }
        public DateTimeOffset AvailableUntil { get; set; }

        [JsonIgnore]
        public string BillingFrequency
        {
            get
            {
                // A count of 1 gives "month"; a count of 3 gives "3 months".
                if (this.IntervalCount == 1) return this.IntervalName;
                return this.IntervalCount.ToString() + " " + this.IntervalName + "s";
            }
        }

        [JsonIgnore]
        public decimal PriceInUnitedStatesDollars
        {
            get { return this.ConvertCentsToDollars(this.PriceInUnitedStatesCents); }
        }

        [JsonIgnore]
        public bool IsAvailable
        {
            get
            {
                DateTimeOffset utcNow = DateTimeOffset.UtcNow;
                // Both bounds are inclusive and compared in UTC. If neither bound is set, both
                // hold the default value, and the plan is never available.
                return utcNow >= this.AvailableFrom && utcNow <= this.AvailableUntil;
            }
        }

        public string GetExistingSubscriptionPriceDescription()
        {
            return String.Format("{0} per {1}", this.PriceInUnitedStatesDollars.ToString("C"), this.BillingFrequency);
        }

        public string GetNewSubscriptionPriceDescription(PaymentProviderCoupon coupon)
        {
            // A coupon that doesn't cover this plan is ignored, giving the same text as for an
            // existing subscription.
            if (coupon == null || !coupon.IsApplicableToPlan(this))
            {
                return String.Format("{0} per {1}", this.PriceInUnitedStatesDollars.ToString("C"), this.BillingFrequency);
            }

            decimal discountedPrice = this.CalculatePriceInUnitedStatesDollarsWithCoupon(coupon);
            string priceDurationDescription = this.GetNewSubscriptionInitialPriceDurationDescription(coupon);

            if (coupon.LastsForever)
            {
                return String.Format("{0} per {1}", discountedPrice.ToString("C"), this.BillingFrequency);
            }

            if (coupon.LastsForOneBilling)
            {
                // For a 1000-cent monthly plan with 25% off, en-US gives "$7.50 for your first
                // month, then $10.00 per month thereafter".
                return String.Format("{0} {1}, then {2} per {3} thereafter", discountedPrice.ToString("C"), priceDurationDescription, this.PriceInUnitedStatesDollars.ToString("C"), this.BillingFrequency);
            }

            // With DurationInMonths 3, the same plan reads "$7.50 per month for your first 3
            // months, then $10.00 per month thereafter".
            return String.Format("{0} per {1} {2}, then {3} per {4} thereafter", discountedPrice.ToString("C"), this.BillingFrequency, priceDurationDescription, this.PriceInUnitedStatesDollars.ToString("C"), this.BillingFrequency);
        }

        public string GetNewSubscriptionInitialPriceDurationDescription(PaymentProviderCoupon coupon)
        {
            // Doesn't check whether the coupon covers this plan.
            if (coupon == null || coupon.LastsForever) return "";
            if (coupon.LastsForOneBilling) return String.Format("for your first {0}", this.BillingFrequency);

            // Here DurationInMonths must be set, or .Value throws InvalidOperationException.
            return String.Format("for your first {0} {1}s", coupon.DurationInMonths.Value, this.BillingFrequency);
        }

        public int CalculatePriceInUnitedStatesCentsWithCoupon(PaymentProviderCoupon coupon)
        {
            if (coupon == null || !coupon.IsApplicableToPlan(this)) return this.PriceInUnitedStatesCents;

            decimal priceWithDiscount = this.PriceInUnitedStatesCents;

            // A fixed amount takes precedence over PercentOff, and the result is not clamped at
            // zero.
            if (coupon.AmountOffInUnitedStatesCents != null)
            {
                priceWithDiscount = priceWithDiscount - coupon.AmountOffInUnitedStatesCents.Value;
            }
            else
            {
                // With no amount, PercentOff must be set, because a null makes the nullable
                // arithmetic null and .Value throws. 15% off gives a factor of 0.85.
                decimal discountPercent = ((decimal?)(100 - coupon.PercentOff) / 100).Value;
                // Halves round to even. 15% off 999 is 849.15, giving 849. 50% off 997 gives 498,
                // and 50% off 999 gives 500.
                priceWithDiscount = Math.Round(priceWithDiscount * discountPercent, 0);
            }
            
            return (int)priceWithDiscount;
        }

        public decimal CalculatePriceInUnitedStatesDollarsWithCoupon(PaymentProviderCoupon coupon)
        {
            int priceWithDiscountInCents = this.CalculatePriceInUnitedStatesCentsWithCoupon(coupon);
            // Rounds to whole cents first, so the dollar figure matches the cent price.
            return this.ConvertCentsToDollars(priceWithDiscountInCents);
        }

        public List<PaymentProviderCoupon> GetApplicableCoupons(params PaymentProviderCoupon[] coupons)
        {
            // The cast makes the call bind to the IEnumerable overload; passing the bare array
            // would pick this method again and recurse endlessly.
            return this.GetApplicableCoupons((IEnumerable<PaymentProviderCoupon>)coupons);
        }

        public List<PaymentProviderCoupon> GetApplicableCoupons(IEnumerable<PaymentProviderCoupon> coupons)
        {
            List<PaymentProviderCoupon> applicableCoupons = new List<PaymentProviderCoupon>();
            // A null sequence gives an empty list. Null entries are skipped, and the matching
            // coupons keep their input order.
            if (coupons == null) return applicableCoupons;

            foreach (PaymentProviderCoupon coupon in coupons)
            {
                if (coupon == null) continue;
                if (coupon.IsApplicableToPlan(this)) applicableCoupons.Add(coupon);
            }

            return applicableCoupons;
        }

        #region Private methods

        private decimal ConvertCentsToDollars(int cents)
        {
            return Math.Round((decimal)cents / 100, 2);
        }

        private string IntervalName
        {
            get
            {
                if (this.Interval == PaymentProviderPlanInterval.Day) return "day";
                if (this.Interval == PaymentProviderPlanInterval.Week) return "week";
                if (this.Interval == PaymentProviderPlanInterval.Month) return "month";
                if (this.Interval == PaymentProviderPlanInterval.Year) return "year";
                // Any other interval value throws here.
                throw new InvalidOperationException("Unrecognized interval.");
            }
        }

        #endregion
    }
}
