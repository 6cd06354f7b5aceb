/*
 * Holds the account page's state for the web view: flags for showing new-subscription and
 * new-educator messages, the educator's institution and student discount details, and a
 * publishable API key. All of these are plain settable properties that are filled in from outside.
 */
using QuaviLio.SatoriReader.Mobile.Engine;

namespace QuaviLio.SatoriReader.Mobile
{
    public class AccountPageViewModel : WebViewPageViewModel
    {
        public AccountPageViewModel(SatoriReaderEngine engine)
        {
        }

        public bool ShowNewSubscriptionMessage { get; set; }
        public bool ShowNewEducatorMessage { get; set; }
        public bool IsEducator { get; set; }
        public string EducatorStudentDiscountCode { get; set; }
        public string EducatorStudentDiscountDescription { get; set; }
        public string EducatorInstitutionName { get; set; }
        public string EducatorInstitutionLocation { get; set; }
        public string StripePublishableApiKey { get; set; }
    }
}
