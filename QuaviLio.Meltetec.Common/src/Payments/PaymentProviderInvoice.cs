/*
 * Holds one provider invoice and turns it into display text. Amounts are whole US cents, converted
 * to dollars and printed in the current culture's currency format. Dates are shown as long dates
 * in America/Los_Angeles time through DateTimeUtilities.
 */
using Newtonsoft.Json;
using NodaTime;
using System;

namespace QuaviLio.Meltetec.Common.Payments
{
    public class PaymentProviderInvoice
    {
        public PaymentProvider PaymentProvider { get; set; }

        [JsonProperty("id", Order = 1)]
        public string ID { get; set; }

        public DateTimeOffset? Date { get; set; }
        public int AmountInUnitedStatesCents { get; set; }
        public bool Paid { get; set; }
        public DateTimeOffset? NextPaymentAttempt { get; set; }
        public PaymentProviderCoupon AppliedCoupon { get; set; }

        public string GetNextPaymentAttemptDescription()
        {
            return String.Format("Another attempt will be made on {0}.", this.GetFormattedLocalDate(this.NextPaymentAttempt));
        }

        public string GetInvoiceDescription()
        {
            decimal dollars = this.ConvertCentsToDollars(this.AmountInUnitedStatesCents);

            if (this.AppliedCoupon == null)
            {
                return String.Format("{0} on {1}", dollars.ToString("C"), this.GetFormattedLocalDate(this.Date));
            }

            // With 1999 cents and a coupon described as Spring, an en-US culture gives "$19.99 on
            // <long date> (Promotion "Spring" applied)".
            return String.Format("{0} on {1} (Promotion \"{2}\" applied)", dollars.ToString("C"), this.GetFormattedLocalDate(this.Date), this.AppliedCoupon.Description);
        }

        private decimal ConvertCentsToDollars(int cents)
        {
            // The decimal cast keeps the fraction, so 1999 becomes 19.99; rounding to two places
            // changes nothing for whole cents.
            return Math.Round((decimal)cents / 100, 2);
        }

        private string GetFormattedLocalDate(DateTimeOffset? utcDate)
        {
            // A null date, such as a missing next attempt, prints this placeholder instead of
            // throwing.
            if (!utcDate.HasValue) return "(Could not determine date and time)";

            DateTimeZone californiaTimeZone = DateTimeUtilities.GetDateTimeZone("America/Los_Angeles", false);
            DateTimeOffset localDateTime = DateTimeUtilities.GetLocalDateTimeOffset(utcDate, californiaTimeZone);

            // "D" is the current culture's long date pattern, so the time of day is dropped.
            return localDateTime.ToString("D");
        }
    }
}
