/*
 * Enums for payment-provider data. Each carries StringEnumConverter, so Json.NET writes the member
 * name rather than the number, e.g. PaymentProviderPlanInterval.Month serializes as "Month", not
 * 2.
 */
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common.Payments
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PaymentProviderName
    {
        /// <summary>
        /// Because serialization uses names, renaming any member in this file changes its JSON form
        /// even though its number stays the same.
        /// </summary>
        Unspecified = 0,
        Stripe = 1,
        Apple = 2,
        Google = 3,
        Other = 4,
        /// <summary>
        /// The subscription is billed by the app store the mobile app was installed from.
        /// </summary>
        MobileBillingProvided = 5
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PaymentProviderType
    {
        ReadWrite = 0,
        ReadOnly = 1
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PaymentProviderPlanInterval
    {
        Day = 0,
        Week = 1,
        Month = 2,
        Year = 3
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PaymentProviderPaymentInstrumentType
    {
        Unspecified = 0,
        CreditCard = 1,
        BankAccount = 2,
        Other = 3
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PaymentProviderSubscriptionStatus
    {
        Trialing = 0,
        Active = 1,
        PastDue = 2,
        Canceled = 3,
        Unpaid = 4
    }
}
