/*
 * Pairs a user ID with a user set key and fills whichever one is missing from the other.
 */
using System;
using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    public class UserReviewCardUserSetKey
    {
        public string UserID { get; set; }

        public string UserSetKey { get; set; }

        public UserReviewCardUserSetKey(string userID, string userSetKey)
        {
            // With (null, "k") both become "k", with ("u", null) both become "u", and when both
            // are null both stay null.
            if (userID == null && userSetKey != null)
            {
                userID = userSetKey;
            }

            if (userSetKey == null && userID != null)
            {
                userSetKey = userID;
            }

            UserID = userID;
            UserSetKey = userSetKey;
        }

        public static UserReviewCardUserSetKey GenerateNew(string userID)
        {
            // The key is the user ID, an underscore and a new GUID string, so each call gives a
            // distinct key; a null user ID leaves the key starting with the underscore.
            var userSetKey = userID + "_" + Guid.NewGuid().ToString();
            return new UserReviewCardUserSetKey(userID, userSetKey);
        }
    }
}
