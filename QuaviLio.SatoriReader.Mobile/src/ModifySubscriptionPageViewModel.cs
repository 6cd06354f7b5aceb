/*
 * Chooses which payment provider the modify-subscription page is for, based on a provider name
 * passed in as text.
 */
using QuaviLio.Meltetec.Common.Payments;

namespace QuaviLio.SatoriReader.Mobile
{
    public class ModifySubscriptionPageViewModel : WebViewPageViewModel
    {
        public PaymentProviderName SubscriptionProviderName { get; set; }

        public ModifySubscriptionPageViewModel(string subscriptionProviderName)
        {
            // Parsing ignores letter case. A name that cannot be parsed, including null, falls
            // back to MobileBillingProvided.
            if (System.Enum.TryParse(subscriptionProviderName, true, out PaymentProviderName parsedSubscriptionProviderName))
            {
                SubscriptionProviderName = parsedSubscriptionProviderName;
            }
            else
            {
                SubscriptionProviderName = PaymentProviderName.MobileBillingProvided;
            }
        }
    }
}
