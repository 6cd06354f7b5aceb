/*
 * Pairs a provider name with a provider type; each of the other payment classes holds one to
 * identify its provider.
 */
using System;

namespace QuaviLio.Meltetec.Common.Payments
{
    public class PaymentProvider
    {
        public PaymentProviderName Name { get; set; }
        public PaymentProviderType Type { get; set; }

        public PaymentProvider(PaymentProviderName name, PaymentProviderType type)
        {
            this.Name = name;
            this.Type = type;
        }
    }
}
