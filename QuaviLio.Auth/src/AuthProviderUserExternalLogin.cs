/*
 * Links a user to an account at an outside login provider and turns known lowercase provider keys
 * into display names.
 */
using Newtonsoft.Json;

namespace QuaviLio.Auth
{
    public class AuthProviderUserExternalLogin
    {
        public string ProviderName { get; set; }
        public string ProviderUserID { get; set; }

        public string ProviderFriendlyName
        {
            get
            {
                // Matching is case-sensitive, so "Google" or "GOOGLE" falls to default and is
                // returned unchanged, as is null.
                switch (ProviderName)
                {
                    case "facebook":
                        return "Facebook";
                    case "google":
                        return "Google";
                    case "amazon":
                        return "Amazon";
                    default:
                        return ProviderName;
                }
            }
        }
    }
}
