/*
 * Holds a stored payment method from a provider: brand, type, last four digits and expiry. The
 * expiry month and year are kept as strings, and no digits beyond the last four are held.
 */
using Newtonsoft.Json;
using System;

namespace QuaviLio.Meltetec.Common.Payments
{
    public class PaymentProviderPaymentInstrument
    {
        public PaymentProvider PaymentProvider { get; set; }

        [JsonProperty("id", Order = 1)]
        public string ID { get; set; }

        public string Brand { get; set; }
        public PaymentProviderPaymentInstrumentType Type { get; set; }
        public string LastFour { get; set; }
        public string ExpirationMonth { get; set; }
        public string ExpirationYear { get; set; }
    }
}
