// Stand-in for the in-app billing plugin: there is no store here, so it answers unpaid (no
// purchases, no product prices, a purchase does not go through). Only a test's own call may place
// a purchase or a product, through the TestOnly* lists.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        static readonly InAppBillingImplementation current = new InAppBillingImplementation();

        public static InAppBillingImplementation Current
        {
            get { return current; }
        }
    }

    public class InAppBillingImplementation
    {
        #region Test-only state
        /// <summary>Purchases the store holds; empty unless a test adds one.</summary>
        public List<InAppBillingPurchase> TestOnlyPurchases { get; } = new List<InAppBillingPurchase>();

        /// <summary>Products (with prices) the store offers; empty unless a test adds one.</summary>
        public List<InAppBillingProduct> TestOnlyProducts { get; } = new List<InAppBillingProduct>();
        #endregion

        public bool IsConnected { get; private set; }

        public Task<bool> ConnectAsync()
        {
            this.IsConnected = true;
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            this.IsConnected = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Null, as when the user cancels or the store does not complete the purchase, unless a test
        /// placed a purchase of that product.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null)
        {
            this.EnsureConnected();
            var purchase = this.TestOnlyPurchases.FirstOrDefault(p => p.ProductId == productId);
            return Task.FromResult(purchase);
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            this.EnsureConnected();
            return Task.FromResult<IEnumerable<InAppBillingPurchase>>(this.TestOnlyPurchases.ToList());
        }

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            this.EnsureConnected();
            var products = this.TestOnlyProducts.Where(p => productIds.Contains(p.ProductId)).ToList();
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(products);
        }

        /// <summary>Acknowledges the purchases with these tokens; an unknown token is not acknowledged.</summary>
        public Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier)
        {
            this.EnsureConnected();
            var results = new List<(string Id, bool Success)>();
            foreach (var token in transactionIdentifier)
            {
                var purchase = this.TestOnlyPurchases.FirstOrDefault(p => p.PurchaseToken == token);
                if (purchase != null)
                    purchase.IsAcknowledged = true;
                results.Add((token, purchase != null));
            }
            return Task.FromResult<IEnumerable<(string Id, bool Success)>>(results);
        }

        void EnsureConnected()
        {
            if (!this.IsConnected)
                throw new InAppBillingPurchaseException(PurchaseError.ServiceUnavailable, "Not connected to the billing service.");
        }
    }
}
