/*
 * Holds the exact group names that AuthProviderUser's role checks compare against, so spelling and
 * case must match stored groups.
 */
namespace QuaviLio.Auth
{
    public class Constants
    {
        public class Groups
        {
            public static readonly string ADMINISTRATORS_GROUP_NAME = "Administrators";
            public static readonly string PROOFREADERS_GROUP_NAME = "Proofreaders";
            public static readonly string EDUCATORS_GROUP_NAME = "Educators";
        }
    }
}
