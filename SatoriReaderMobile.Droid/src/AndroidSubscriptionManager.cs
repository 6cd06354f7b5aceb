/*
 * Supplies the Google Play side of the subscription flow used by SubscriptionManagerBase: where to
 * fetch the plan list, how to tie a completed in-app purchase to the signed-in user on the app's
 * server, and the store's fine-print markup. Purchase registration is a bare POST whose outcome is
 * the server's WebApiResult success flag, and each step is logged.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common.Api.Models;
using QuaviLio.Meltetec.Common.Payments;
using Newtonsoft.Json;
using Plugin.InAppBilling;

namespace SatoriReaderMobile.Droid
{
    public class AndroidSubscriptionManager : SubscriptionManagerBase
    {
        private static readonly string GET_PLANS_API_PATH = "/api/plans/google";
        private static readonly string REGISTER_PURCHASE_API_PATH_FORMAT = "/api/google-purchase-tokens/{0}/{1}";
        

        public AndroidSubscriptionManager(ILogger logger) :base(logger)
        {
        }

        protected override async Task<bool> AssociatePurchaseWithSatoriReaderUserAccount(InAppBillingPurchase purchase)
        {
            // A null purchase is logged and reported as a failed association rather than throwing.
            if(purchase == null)
            {
                await logger.LogErrorAsync(null, COMPONENT_NAME, "Unexpected: Purchase was null.");
                return false;
            }

            await logger.LogInfoAsync(COMPONENT_NAME, "Associating purchase with user account. PurchaseID: {0}, ProductID {1}", purchase.Id, purchase.ProductId);

            #region Register purchase with Server and user's account
            // Both values become path segments, product first and then token. For example, product
            // "monthly" with token "abc" gives "/api/google-purchase-tokens/monthly/abc", which is
            // then made absolute and posted with no body, authenticated by the current session
            // token.
            var apiPath = string.Format(REGISTER_PURCHASE_API_PATH_FORMAT, purchase.ProductId, purchase.PurchaseToken);
            var apiUrl = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl(apiPath);
            var raw = await NetworkUtilities.ApiPostAsync(apiUrl, null, SessionToken!);
            await logger.LogInfoAsync(COMPONENT_NAME, "Raw server response: {0}", raw);

            var result = JsonConvert.DeserializeObject<WebApiResult>(raw);
            await logger.LogInfoAsync(COMPONENT_NAME, "Result of associating purchase with user account => Success: {0}, Message: {1}", result.Success, result.Message);

            return result.Success;
            #endregion
        }

        /// <summary>
        /// Only resolves the plans path to a full URL. Fetching and parsing are left to the base
        /// overload that takes a URL.
        /// </summary>
        protected override async Task<IEnumerable<PaymentProviderPlan>> GetSatoriReaderPlansAsync()
        {
            var url = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl(GET_PLANS_API_PATH);
            return await base.GetSatoriReaderPlansAsync(url);
        }

        public override string SubscriptionFinePrintMarkup
        {
            get
            {
                // Verbatim string, so each doubled quote becomes a single quote in the returned
                // HTML.
                return @"
<p class=""fine-print-headline"">Google Play Policy</p>
<p class=""fine-print-item"">Payment will be charged to your Google Play account at confirmation of purchase (following any trial period).</p>
<p class=""fine-print-item"">Subscription automatically renews unless auto-renew is turned off at least 24-hours before the end of the current period. You can adjust your auto-renew settings within the Google Play app.</p>
<p class=""fine-print-item"">Cancel your subscription at any time. If you cancel, you will retain full access to Satori Reader for the period you paid for and you will not be billed again.</p>
<p class=""fine-print-item"">If you have any questions, write to support@helpdesk.example for speedy assistance. Thank you for your business!</p>
";
            }
        }        
    }
}
