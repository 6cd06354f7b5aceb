/*
 * Carries the identity, role groups, preferences and subscription details of the user behind a
 * request. Role and subscription flags are computed on each read from Groups, PlanName and
 * SubscriptionActiveUntil and kept out of JSON; the article access checks read those flags. Copy
 * produces a full duplicate with its own Groups list and preferences dictionary, while ToExternal
 * produces a reduced one with admin-only fields blanked or reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Contains information about the user session associated with a particular request.  Avoid calling Copy() or
    /// ToExternal() more than once since they are lengthy operations.
    /// </summary>
    public class UserSession
    {
        public string Token { get; set; }
        public string ReauthenticationToken { get; set; }
        public string UserID { get; set; }
        public string AuthProviderUserID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string UserHostAddress { get; set; }
        public List<string> Groups { get; set; }
        public DateTimeOffset Expires { get; set; }
        public int MillisecondsSpentRecoveringSession { get; set; }
        public Dictionary<string, string> RawPreferences { get; set; }
        public DateTimeOffset LastRefreshed { get; set; }
        public string PlanName { get; set; }
        public DateTimeOffset SubscriptionActiveUntil { get; set; }
        public bool IsImpersonated { get; set; }
        public bool IsCachedCopy { get; set; }
        public DateTimeOffset CachedCopyWhenExpires { get; set; }
        public bool IsBetaUser { get; set; }

        #region Derived Properties

        /// <summary>
        /// Only stored properties are written to JSON. This flag has no setter and is recomputed
        /// from Groups on every read, so a deserialized session reports roles only if its Groups
        /// came through.
        /// </summary>
        [JsonIgnore]
        public bool IsAdministrator
        {
            // List.Contains compares with ordinal, case-sensitive equality, so "administrators"
            // would not match. A null Groups list yields false rather than throwing.
            get { return Groups != null && Groups.Contains(Constants.Groups.ADMINISTRATORS_GROUP_NAME); }
        }

        [JsonIgnore]
        public bool IsProofreader
        {
            get { return Groups != null && Groups.Contains(Constants.Groups.PROOFREADERS_GROUP_NAME); }
        }

        [JsonIgnore]
        public bool IsEducator
        {
            get { return Groups != null && Groups.Contains(Constants.Groups.EDUCATORS_GROUP_NAME); }
        }

        [JsonIgnore]
        public bool IsDiscussionAdministrator
        {
            get { return Groups != null && Groups.Contains(Constants.Groups.DISCUSSION_ADMINISTRATORS_GROUP_NAME); }
        }

        [JsonIgnore]
        public bool IsDiscussionModerator
        {
            get { return Groups != null && Groups.Contains(Constants.Groups.DISCUSSION_MODERATORS_GROUP_NAME); }
        }

        [JsonIgnore]
        public bool HasActiveSubscription
        {
            get
            {
                // A six-hour grace applies past SubscriptionActiveUntil. If that is 10:00 UTC, the
                // flag stays true until 16:00 UTC, so it is true at 15:00 and false at 16:30.
                // DateTimeOffset compares instants, so the stored offset doesn't matter. A blank
                // PlanName makes the flag false whatever the date. A date within six hours of
                // DateTimeOffset.MaxValue makes the addition throw. UserSubscription.IsActive has
                // no grace, so the two can disagree during those six hours.
                var graceDuration = TimeSpan.FromHours(6);
                return !String.IsNullOrWhiteSpace(PlanName) && (SubscriptionActiveUntil + graceDuration > DateTimeOffset.UtcNow);
            }
        }

        #endregion

        #region Methods

        public UserSession Copy()
        {
            // This replaces a null Groups on the original instance itself with an empty list, so
            // calling Copy changes the source as well as building the duplicate.
            if (this.Groups == null)
                this.Groups = new List<string>();

            // Copying through an array gives the duplicate its own list, so adding or removing
            // groups on one session leaves the other's roles unchanged.
            var copyGroups = new string[this.Groups.Count];

            this.Groups.CopyTo(copyGroups);

            var copyRawPreferences = new Dictionary<string, string>();
            if (this.RawPreferences != null)
            {
                // Dictionary keys are unique, so Add can't throw here. A null RawPreferences comes
                // out as an empty dictionary.
                foreach (var rawKey in this.RawPreferences.Keys)
                    copyRawPreferences.Add(rawKey, this.RawPreferences[rawKey]);
            }

            // Unlike ToExternal, every stored field is carried over, including AuthProviderUserID,
            // UserHostAddress and the cached-copy fields.
            return new UserSession()
            {
                UserID = this.UserID,
                AuthProviderUserID = this.AuthProviderUserID,
                Token = this.Token,
                ReauthenticationToken = this.ReauthenticationToken,
                EmailAddress = this.EmailAddress,
                FirstName = this.FirstName,
                LastName = this.LastName,
                UserHostAddress = this.UserHostAddress,
                Groups = copyGroups.ToList(),
                LastRefreshed = this.LastRefreshed,
                RawPreferences = copyRawPreferences,
                PlanName = this.PlanName,
                SubscriptionActiveUntil = this.SubscriptionActiveUntil,
                Expires = this.Expires,
                IsImpersonated = this.IsImpersonated,
                IsCachedCopy = this.IsCachedCopy,
                CachedCopyWhenExpires = this.CachedCopyWhenExpires,
                MillisecondsSpentRecoveringSession = this.MillisecondsSpentRecoveringSession,
                IsBetaUser = this.IsBetaUser
            };
        }

        /// <summary>
        /// Creates a version of the session suitable for exposing to API users.
        /// </summary>
        public UserSession ToExternal()
        {
            // Identity, tokens, plan and groups are kept, and the rest is blanked. RawPreferences
            // becomes null rather than empty, so readers must handle null. Groups is always a new
            // non-null list, and unlike Copy this leaves the original's Groups untouched.
            return new UserSession()
            {
                Token = this.Token,
                ReauthenticationToken = this.ReauthenticationToken,
                UserID = this.UserID,
                FirstName = this.FirstName,
                LastName = this.LastName,
                EmailAddress = this.EmailAddress,
                Expires = this.Expires,
                PlanName = this.PlanName,
                SubscriptionActiveUntil = this.SubscriptionActiveUntil,
                Groups = (this.Groups ?? new List<string>()).Select(g => g).ToList(),
                IsBetaUser = this.IsBetaUser,

                // Strip out admin-only properties.
                AuthProviderUserID = null,
                IsCachedCopy = false,
                IsImpersonated = false,
                CachedCopyWhenExpires = DateTimeOffset.MinValue,
                UserHostAddress = null,
                LastRefreshed = DateTimeOffset.MinValue,
                MillisecondsSpentRecoveringSession = 0,
                RawPreferences = null
            };
        }

        #endregion
    }
}
