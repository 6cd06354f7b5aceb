/*
 * One named preference for a user, with name and value kept as strings.
 */
namespace QuaviLio.Meltetec.Common
{
    public class UserPreference
    {
        public string UserID { get; set; }

        public string PreferenceName { get; set; }

        public string PreferenceValue { get; set; }
    }
}
