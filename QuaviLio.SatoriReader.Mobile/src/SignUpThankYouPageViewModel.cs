/*
 * Holds the address shown on the post-sign-up thank-you page, with navigation hidden and the
 * default theme forced.
 */
namespace QuaviLio.SatoriReader.Mobile
{
    public class SignUpThankYouPageViewModel : WebViewPageViewModel
    {
        public string EmailAddress { get; set; }

        public SignUpThankYouPageViewModel(string emailAddress)
        {
            this.EmailAddress = emailAddress;
            this.ShouldShowNav = false;
            this.ForceDefaultTheme = true;
        }
    }
}
