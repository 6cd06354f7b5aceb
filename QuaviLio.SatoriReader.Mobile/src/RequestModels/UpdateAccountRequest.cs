/*
 * Holds the current password together with a new password and new email address, unvalidated.
 */
namespace QuaviLio.SatoriReader.Mobile.RequestModels
{
    public class UpdateAccountRequest
    {
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
        public string NewEmailAddress { get; set; }
    }
}
