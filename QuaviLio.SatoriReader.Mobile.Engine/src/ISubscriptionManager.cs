/*
 * InitAsync receives a key-value store, a user ID and a session token. Other members refresh
 * plans, subscribe, restore and process pending purchases, and most of them report success as a
 * bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaviLio.Meltetec.Common.Payments;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public interface ISubscriptionManager
    {
        Task InitAsync(IKeyValueDataStore datastore, string userID, string sessionToken);

        Task RefreshPlansAsync();
        Task<bool> SubscribeAsync(string planID);

        Task<bool> RestoreSubscriptionsAsync();
        Task<bool> ProcessPendingPurchasesAsync();

        IEnumerable<PaymentProviderPlan> Plans { get; }
        string SubscriptionFinePrintMarkup { get; }

        bool IsReady { get; }

        string SessionToken { get; }
        string UserID { get; }
    }
}
