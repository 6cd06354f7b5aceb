/*
 * Pairs an email address with its verification token and flags whether the user is new.
 */
namespace QuaviLio.Meltetec.Common.Api.Models
{
    public class EmailAddressVerificationRequest
    {
        public string EmailAddress { get; set; }
        public string VerificationToken { get; set; }
        public bool IsNewUser { get; set; }
    }
}
