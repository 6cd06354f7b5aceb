/*
 * Carries an account change: a new email address, the current and new passwords, and a
 * verification token.
 */
namespace QuaviLio.Meltetec.Common.Api.Models
{
    public class UpdateAccountRequest
    {
        public string NewEmailAddress { get; set; }
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
        public string VerificationToken { get; set; }
    }
}
