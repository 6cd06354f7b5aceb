/*
 * Carries the possible sign-in inputs: username and password, an external provider with its token,
 * a reauthentication token and a captcha token.
 */
namespace QuaviLio.Meltetec.Common.Api.Models
{
    public class SessionRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Provider { get; set; }
        public string Token { get; set; }
        public string ReauthenticationToken { get; set; }
        public string GoogleRecaptchaToken { get; set; }
    }
}
