/*
 * Bundles the fields for creating an account: name, email, password, an external provider with its
 * token, terms acceptance, a source tag and a captcha token.
 */
namespace QuaviLio.Meltetec.Common.Api.Models
{
    public class CreateAccountRequest
    {
        public string GivenName { get; set; }
        public string Surname { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
        public string Provider { get; set; }
        public string Token { get; set; }
        public bool AcceptedTermsAndConditions { get; set; }
        public string Source { get; set; }
        public string GoogleRecaptchaToken { get; set; }
    }
}
