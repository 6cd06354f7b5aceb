using System;

using Newtonsoft.Json;

namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Contains information about a user's current/most recent paid subscription on the Satori Reader site.
    /// </summary>
    public class UserSubscription
    {
        public string PaymentProviderName { get; set; }
        public string UserID { get; set; }
        public string PaymentProviderCustomerID { get; set; }
        public string SubscriptionID { get; set; }
        public string PlanID { get; set; }
        public DateTimeOffset ActiveUntil { get; set; }

        #region Derived Properties

        /// <summary>
        /// Computed from the current clock each time it is read, and never serialized.
        /// </summary>
        [JsonIgnore]
        public bool IsActive
        {
            // There is no grace period here, unlike UserSession.HasActiveSubscription, so the two
            // can disagree for up to six hours after ActiveUntil.
            get { return this.ActiveUntil > DateTimeOffset.UtcNow; }
        }

        #endregion
    }
}
