/*
 * Holds a customer's subscription to a plan as a provider reports it. It carries the customer and
 * plan IDs, properties for the full customer and plan objects, status, cancellation flag, and
 * latest and next invoices.
 */
using Newtonsoft.Json;
using System;

namespace QuaviLio.Meltetec.Common.Payments
{
    public class PaymentProviderSubscription
    {
        public PaymentProvider PaymentProvider { get; set; }

        [JsonProperty("id", Order = 1)]
        public string ID { get; set; }

        [JsonProperty("customerId", Order = 1)]
        public string CustomerID { get; set; }

        [JsonProperty("planId", Order = 1)]
        public string PlanID { get; set; }

        public PaymentProviderCustomer Customer { get; set; }
        public PaymentProviderPlan Plan { get; set; }
        public DateTimeOffset CurrentPeriodEnd { get; set; }
        public PaymentProviderSubscriptionStatus Status { get; set; }
        public bool CancelAtPeriodEnd { get; set; }
        public PaymentProviderInvoice MostRecentInvoice { get; set; }
        public PaymentProviderInvoice NextInvoice { get; set; }

        [JsonIgnore]
        public bool IsActive
        {
            // Depends only on the period end: a subscription set to cancel stays active until
            // then, and Status is not consulted. An unset CurrentPeriodEnd counts as inactive.
            get { return this.CurrentPeriodEnd > DateTimeOffset.UtcNow; }
        }
    }
}
