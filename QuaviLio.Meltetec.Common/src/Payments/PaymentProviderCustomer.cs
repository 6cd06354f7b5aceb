/*
 * Holds a payment provider's customer record: its ID, a linked user ID, email, names and default
 * payment instrument. Only the two IDs have explicit JSON names.
 */
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common.Payments
{
    public class PaymentProviderCustomer
    {
        public PaymentProvider PaymentProvider { get; set; }

        [JsonProperty("id", Order = 1)]
        public string ID { get; set; }

        [JsonProperty("userId", Order = 1)]
        public string UserID { get; set; }

        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public PaymentProviderPaymentInstrument DefaultPaymentInstrument { get; set; }
    }
}
