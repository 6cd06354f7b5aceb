/*
 * Describes a provider discount, either a fixed amount in cents or a percentage, along with how
 * long it lasts and which plans it covers.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaviLio.Meltetec.Common.Payments
{
    public class PaymentProviderCoupon
    {
        public PaymentProvider PaymentProvider { get; set; }

        [JsonProperty("id", Order = 1)]
        public string ID { get; set; }

        public int? AmountOffInUnitedStatesCents { get; set; }
        public int? PercentOff { get; set; }
        public int? DurationInMonths { get; set; }
        public bool LastsForever { get; set; }
        public bool LastsForOneBilling { get; set; }
        public string Description { get; set; }

        [JsonProperty("appliesToPlanIds", Order = 1)]
        public List<string> AppliesToPlanIDs { get; set; }

        public bool IsApplicableToPlan(PaymentProviderPlan plan)
        {
            // A coupon with no plan list covers no plan.
            if (this.AppliesToPlanIDs == null) return false;

            foreach (string item in this.AppliesToPlanIDs)
            {
                // An entry of "*" covers every plan. Other entries match the plan ID ignoring case
                // and surrounding spaces, so " Pro " matches "pro".
                if (item == "*" || item.Trim().ToLowerInvariant() == plan.ID.Trim().ToLowerInvariant()) return true;
            }

            return false;
        }
    }
}
