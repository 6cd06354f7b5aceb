// Stand-in for the in-app billing plugin's models: the members the app reads and sets.
using System;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        InAppPurchaseConsumable,
        Subscription,
    }

    public enum PurchaseState
    {
        Unknown,
        Purchased,
        Canceled,
        Purchasing,
        Failed,
        Restored,
        Deferred,
        PaymentPending,
    }

    public enum PurchaseError
    {
        BillingUnavailable,
        DeveloperError,
        ItemUnavailable,
        GeneralError,
        UserCancelled,
        AppStoreUnavailable,
        PaymentNotAllowed,
        PaymentInvalid,
        InvalidProduct,
        ProductRequestFailed,
        RestoreFailed,
        ServiceUnavailable,
        AlreadyOwned,
        NotOwned,
        FeatureNotSupported,
        ServiceDisconnected,
        ServiceTimeout,
        AppleTermsConditionsChanged,
    }

    /// <summary>A store purchase; plain settable properties so it survives a JSON round trip.</summary>
    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public DateTime TransactionDateUtc { get; set; }
        public bool AutoRenewing { get; set; }
        public bool? IsAcknowledged { get; set; }
        public PurchaseState State { get; set; }
        public string OriginalJson { get; set; }
        public string Signature { get; set; }
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string LocalizedPrice { get; set; }
        public string CurrencyCode { get; set; }
        public long MicrosPrice { get; set; }
        public InAppBillingProductAndroidExtras AndroidExtras { get; set; }
        public InAppBillingProductAppleExtras AppleExtras { get; set; }
    }

    public class InAppBillingProductAndroidExtras
    {
        public string LocalizedIntroductoryPrice { get; set; }
    }

    public class InAppBillingProductAppleExtras
    {
        public InAppBillingProductDiscount IntroductoryOffer { get; set; }
    }

    public class InAppBillingProductDiscount
    {
        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public PurchaseError PurchaseError { get; }

        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message)
        {
            this.PurchaseError = error;
        }

        public InAppBillingPurchaseException(PurchaseError error) : this(error, error.ToString())
        {
        }
    }
}
