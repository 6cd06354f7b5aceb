/*
 * Holds the name, email address, password, terms-acceptance flag and Google reCAPTCHA token for an
 * account creation request, without validation.
 */
namespace QuaviLio.SatoriReader.Mobile.RequestModels
{
    public class CreateAccountRequest
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public bool AcceptedTermsAndConditions { get; set; }
        public string GoogleRecaptchaToken { get; set; }
    }
}
