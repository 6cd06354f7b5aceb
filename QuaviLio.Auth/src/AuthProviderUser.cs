/*
 * Defines the user record exchanged as JSON, with explicit camelCase names set through Newtonsoft
 * attributes. Role checks come from group membership, compared against the names in
 * Constants.Groups, and are excluded from serialization. ToExternal yields a copy that keeps every
 * field except the internal provider ID, which is nulled before the user is handed outward.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace QuaviLio.Auth
{
    public class AuthProviderUser
    {
        [JsonProperty("authProviderUserID")]
        public string AuthProviderUserID { get; set; }

        [JsonProperty("externalUserId")]
        public string ExternalUserID { get; set; }

        [JsonProperty("emailAddress")]
        public string EmailAddress { get; set; }

        [JsonProperty("emailAddressConfirmed")]
        public bool EmailAddressConfirmed { get; set; }

        [JsonProperty("givenName")]
        public string GivenName { get; set; }

        [JsonProperty("surname")]
        public string Surname { get; set; }

        [JsonProperty("reauthenticationToken")]
        public string ReauthenticationToken { get; set; }

        [JsonProperty("isEnabled")]
        public bool IsEnabled { get; set; }

        [JsonProperty("whenCreated")]
        public DateTimeOffset WhenCreated { get; set; }

        [JsonProperty("groups")]
        public List<string> Groups { get; set; }

        [JsonProperty("customProperties")]
        public Dictionary<string, object> CustomProperties { get; set; }

        /// <summary>
        /// The JSON key is "logins", not the property name, so payloads must use that key to
        /// populate this list.
        /// </summary>
        [JsonProperty("logins")]
        public List<AuthProviderUserExternalLogin> ExternalLogins { get; set; }

        /// <summary>
        /// A null Groups list yields false rather than throwing. Contains compares strings
        /// case-sensitively, so a group named "administrators" would not count.
        /// </summary>
        [JsonIgnore]
        public bool IsAdministrator => Groups != null && Groups.Contains(Constants.Groups.ADMINISTRATORS_GROUP_NAME);

        [JsonIgnore]
        public bool IsEducator => Groups != null && Groups.Contains(Constants.Groups.EDUCATORS_GROUP_NAME);

        /// <summary>
        /// The copy is shallow: Groups, CustomProperties and ExternalLogins are the same list and
        /// dictionary instances, so changing them on one object changes the other.
        /// </summary>
        public AuthProviderUser ToExternal()
        {
            return new AuthProviderUser()
            {
                ExternalUserID = this.ExternalUserID,
                EmailAddress = this.EmailAddress,
                EmailAddressConfirmed = this.EmailAddressConfirmed,
                GivenName = this.GivenName,
                Surname = this.Surname,
                IsEnabled = this.IsEnabled,
                WhenCreated = this.WhenCreated,
                ReauthenticationToken = this.ReauthenticationToken,
                Groups = this.Groups,
                CustomProperties = this.CustomProperties,
                ExternalLogins = this.ExternalLogins,
                AuthProviderUserID = null
            };
        }
    }
}
