/*
 * Manages in-app subscription purchases and the store plans shown to the user, on top of the
 * cross-platform billing plugin. Subclasses supply the server's plan list and the call that links
 * a purchase to the user's account, and RefreshPlansAsync merges those plans with store prices.
 * Each purchase or restore is acknowledged with the store, added to a queue persisted as JSON in
 * the key-value store, sent to the account through the subclass, and then removed from the queue,
 * so a purchase interrupted before removal stays queued for ProcessPendingPurchasesAsync to retry.
 * InitAsync must run first, because the queue and the plan request depend on the datastore and
 * session token it stores.
 */
using Plugin.InAppBilling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using Xamarin.Essentials;
using QuaviLio.Meltetec.Common.Payments;
using QuaviLio.Meltetec.Common.Api.Models;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
  public abstract class SubscriptionManagerBase : ISubscriptionManager
  {
    protected static string COMPONENT_NAME = "SubscriptionManager";
    /// <summary>
    /// Key under which the whole pending-purchase queue is kept as one JSON string in the
    /// datastore.
    /// </summary>
    private static readonly string PURCHASES_AWAITING_SERVER_REGISTRATION = "PurchasesAwaitingServerRegistration";

    protected IKeyValueDataStore datastore;
    /// <summary>
    /// Allows only one pass over the pending queue at a time.
    /// </summary>
    private SemaphoreSlim processPendingPurchaseRegistrationsSemaphore = new SemaphoreSlim(1);

    protected DateTimeOffset whenPlansLastRefreshed;
    protected ILogger logger;

    public abstract string SubscriptionFinePrintMarkup { get; }

    abstract protected Task<bool> AssociatePurchaseWithSatoriReaderUserAccount(InAppBillingPurchase purchase);
    abstract protected Task<IEnumerable<PaymentProviderPlan>> GetSatoriReaderPlansAsync();

    public IEnumerable<PaymentProviderPlan> Plans { get; private set; }
    public string SessionToken { get; private set; }
    public string UserID { get; private set; }

    public bool IsReady
    {
      get
      {
        // Plans count as fresh for two hours after the last refresh; before any refresh the
        // default timestamp makes this false. Example: after a refresh at 10:00 UTC, this stays
        // true until just before 12:00.
        return whenPlansLastRefreshed.Add(TimeSpan.FromHours(2)) > DateTimeOffset.UtcNow;
      }
    }

    public SubscriptionManagerBase(ILogger logger)
    {
      this.logger = logger;
    }

    public async Task InitAsync(IKeyValueDataStore datastore, string userID, string sessionToken)
    {
      // Any exception, including one from the logger, is swallowed, so initialization does not
      // fail the caller.
      try
      {
        this.datastore = datastore;
        this.SessionToken = sessionToken;
        this.UserID = userID;
        await logger.LogInfoAsync(COMPONENT_NAME, "Initialized SubscriptionManager for UserID: {0}", userID);
      }
      catch { }
    }


    public async Task RefreshPlansAsync()
    {
      // Server plan IDs are used as store product IDs. A null plan list throws here, and a null
      // product list throws inside the merge when there are plans; in both cases Plans and the
      // refresh time keep their old values.
      var plans = await GetSatoriReaderPlansAsync();
      var products = await GetProviderProductsAsync(plans.Select(p => p.ID).ToArray());
      var merged = GetMergedPlans(plans, products);
      Plans = merged;
      whenPlansLastRefreshed = DateTimeOffset.UtcNow;
    }



















    public async Task<bool> ProcessPendingPurchasesAsync()
    {
      // Returns false at once while another pass holds the semaphore, rather than waiting behind
      // it.
      if (processPendingPurchaseRegistrationsSemaphore.CurrentCount == 0)
      {
        return false;
      }
      await processPendingPurchaseRegistrationsSemaphore.WaitAsync();
      try
      {
        var purchases = await GetPurchasesAwaitingServerRegistrationAsync();
        await logger.LogInfoAsync(COMPONENT_NAME, "Found {0} purchases awaiting server registration.", purchases.Count);
        // Each purchase is removed once its association call returns, whatever bool it returns; an
        // exception stops the loop and leaves that purchase and the later ones queued for the next
        // pass.
        foreach (var purchase in purchases)
        {
          await AssociatePurchaseWithSatoriReaderUserAccount(purchase);
          await RemovePurchaseAwaitingServerRegistrationAsync(purchase);
        }
        // True when the queue held at least one purchase and every one was processed without an
        // exception.
        return purchases.Count > 0;
      }
      catch (Exception e)
      {
        await logger.LogErrorAsync(e, COMPONENT_NAME, "Error during server registration of purchase.");
        return false;
      }
      finally
      {
        processPendingPurchaseRegistrationsSemaphore.Release();
      }
    }


    public async Task<bool> SubscribeAsync(string planID)
    {
      await logger.LogInfoAsync(COMPONENT_NAME, "Starting purchase process for PlanID: {0}", planID);

      // Plans must already be loaded by RefreshPlansAsync, and planID must match one of them, or
      // the method throws before contacting the store.
      if (Plans == null)
      {
        await logger.LogErrorAsync(null, COMPONENT_NAME, "There were no available plans.");
        throw new Exception("There were no available plans.");
      }

      var plan = Plans.Where(p => p.ID == planID).FirstOrDefault();

      if (plan == null)
      {
        await logger.LogErrorAsync(null, COMPONENT_NAME, "Could not find the specified plan: {0}", planID);
        throw new Exception("Could not find the specified plan.");
      }

      try
      {
        if (!await CrossInAppBilling.Current.ConnectAsync())
        {
          await logger.LogErrorAsync(null, COMPONENT_NAME, "Could not connect to the billing service.");
          throw new Exception("Could not connect to the billing service.");
        }


        var purchase = await CrossInAppBilling.Current.PurchaseAsync(plan.ID, ItemType.Subscription);

        if (purchase == null)
        {
          await logger.LogInfoAsync(COMPONENT_NAME, "Purchase process was canceled or otherwise did not complete successfully.");
          return false; // Purchase failed/canceled
        }

        await logger.LogInfoAsync(COMPONENT_NAME, "Successfully completed purchase. ID: {0}, ProductID: {1}, Token: {2}", purchase.Id, purchase.ProductId, purchase.PurchaseToken);
        // The order matters: the purchase is acknowledged, then queued persistently before the
        // account call, so if that call throws, the purchase stays queued for
        // ProcessPendingPurchasesAsync.
        await AcknowledgePurchaseIfNecessaryAsync(purchase);
        await AddPurchaseAwaitingServerRegistrationAsync(purchase);
        await AssociatePurchaseWithSatoriReaderUserAccount(purchase);
        await RemovePurchaseAwaitingServerRegistrationAsync(purchase);

        return true;
      }
      finally
      {
        // Disconnect runs on every exit, including thrown exceptions, which still propagate to the
        // caller.
        await CrossInAppBilling.Current.DisconnectAsync();
      }
    }

    public virtual async Task<bool> RestoreSubscriptionsAsync()
    {
      // Any failure, including a failed connection, makes the method return false; the finally
      // block still disconnects.
      try
      {
        if (!await CrossInAppBilling.Current.ConnectAsync())
        {
          await logger.LogErrorAsync(null, COMPONENT_NAME, "Could not connect to the billing service.");
          throw new Exception("Could not connect to the billing service.");
        }

        var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.Subscription);
        // A null list means there is nothing to restore; purchases without a purchase token are
        // left out below.
        if (purchases == null)
        {
          await logger.LogInfoAsync(COMPONENT_NAME, "No purchases found to restore.");
          return false;
        }
        // verifiable is a lazy query, evaluated again by each Count() and each loop over the same
        // purchases.
        var verifiable = purchases.Where(p => !string.IsNullOrWhiteSpace(p.PurchaseToken));

        await logger.LogInfoAsync(COMPONENT_NAME, "Found {0} purchases to restore, of which {1} had token data.", purchases.Count(), verifiable.Count());

        // Every purchase is queued in this pass before any is associated in the next, so a failure
        // during association leaves each remaining purchase queued.
        foreach (var purchase in verifiable)
        {
          await logger.LogInfoAsync(COMPONENT_NAME, "Found purchase to restore. ID: {0}, ProductID: {1}, Token: {2}", purchase.Id, purchase.ProductId, purchase.PurchaseToken);
          await AcknowledgePurchaseIfNecessaryAsync(purchase);
          await AddPurchaseAwaitingServerRegistrationAsync(purchase);
        }

        foreach (var purchase in verifiable)
        {
          await AssociatePurchaseWithSatoriReaderUserAccount(purchase);
          await RemovePurchaseAwaitingServerRegistrationAsync(purchase);
        }

        return verifiable.Count() > 0;
      }
      catch { return false; }
      finally
      {
        await CrossInAppBilling.Current.DisconnectAsync();
      }
    }

    async Task<IEnumerable<InAppBillingProduct>> GetProviderProductsAsync(string[] productIDs)
    {
      // Returns null when the connection or the product lookup fails.
      try
      {
        if (!await CrossInAppBilling.Current.ConnectAsync())
          throw new Exception("Could not connect.");

        return await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.Subscription, productIDs);
      }
      catch { return null; }
      finally
      {
        await CrossInAppBilling.Current.DisconnectAsync();
      }
    }

    System.Collections.Generic.IEnumerable<QuaviLio.Meltetec.Common.Payments.PaymentProviderPlan> GetMergedPlans(
  System.Collections.Generic.IEnumerable<QuaviLio.Meltetec.Common.Payments.PaymentProviderPlan> plans,
  System.Collections.Generic.IEnumerable<Plugin.InAppBilling.InAppBillingProduct> products)
    {
      System.Collections.Generic.List<QuaviLio.Meltetec.Common.Payments.PaymentProviderPlan> mergedPlans =
        new System.Collections.Generic.List<QuaviLio.Meltetec.Common.Payments.PaymentProviderPlan>();

      foreach (var plan in plans)
      {
        // Matches the store product to the plan by ID; plans without a store product are left out,
        // so Plans lists only plans the store offers.
        var product = products.Where(p => p.ProductId == plan.ID).FirstOrDefault();
        if (product != null)
        {
          var mergedPlan = new QuaviLio.Meltetec.Common.Payments.PaymentProviderPlan
          {
            ID = plan.ID,
            PaymentProvider = plan.PaymentProvider,
            Name = plan.Name,
            Interval = plan.Interval,
            IntervalCount = plan.IntervalCount,
            Description = plan.Description,
            SpecialDescription = plan.SpecialDescription,
            LocalizedPrice = product.LocalizedPrice,
          };

          // The introductory price comes from whichever platform extras are present, checking
          // Android first; it becomes an empty string, not null, when absent.
          if (product.AndroidExtras != null)
          {
            mergedPlan.LocalizedIntroductoryPrice = product.AndroidExtras.LocalizedIntroductoryPrice ?? "";
          }
          else if (product.AppleExtras != null)
          {
            mergedPlan.LocalizedIntroductoryPrice = product.AppleExtras.IntroductoryOffer?.LocalizedPrice ?? "";
          }
          else
          {
            mergedPlan.LocalizedIntroductoryPrice = "";
          }

          // True only when a non-empty introductory price string was found.
          mergedPlan.HasIntroductoryPrice = !string.IsNullOrEmpty(mergedPlan.LocalizedIntroductoryPrice);

          mergedPlans.Add(mergedPlan);
        }
      }

      return mergedPlans;
    }

    protected async Task<IEnumerable<PaymentProviderPlan>> GetSatoriReaderPlansAsync(string url)
    {
      try
      {
        var data = await Utilities.NetworkUtilities.ApiGetAsync(url, this.SessionToken);
        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<WebApiResult<IEnumerable<PaymentProviderPlan>>>(data);

        // Returns null when the API reports failure, the request throws, or the response cannot be
        // deserialized.
        if (result.Success)
          return result.Result;

        return null;
      }
      catch { return null; }
    }

    async Task AcknowledgePurchaseIfNecessaryAsync(InAppBillingPurchase purchase)
    {
      if (purchase == null)
        return;

      // Skips purchases that are already acknowledged; a null IsAcknowledged counts as not
      // acknowledged.
      if (purchase.IsAcknowledged != null && purchase.IsAcknowledged == true)
        return;

      // Only purchases in the Purchased state are finalized; other states are only logged.
      if (purchase.State == PurchaseState.Purchased)
      {
        try
        {
          var results = await CrossInAppBilling.Current.FinalizePurchaseAsync(purchase.PurchaseToken);

          // Item2 of the first returned tuple is taken as the success flag for this token.
          if (results != null && results.Count() > 0 && results.First().Item2 == true)
            await logger.LogInfoAsync(COMPONENT_NAME, "Acknowledged purchase. ID: {0}, ProductID: {1}, Token: {2}", purchase.Id, purchase.ProductId, purchase.PurchaseToken);
          else
            await logger.LogInfoAsync(COMPONENT_NAME, "Purchase was not acknowledged for an unknown reason. ID: {0}, ProductID: {1}, Token: {2}", purchase.Id, purchase.ProductId, purchase.PurchaseToken);
        }
        catch (Exception e)
        {
          // Finalize errors are logged and swallowed so queuing and account registration still go
          // ahead.
          await logger.LogErrorAsync(e, COMPONENT_NAME, "Could not acknowledge purchase. Acknowledging now. ID: {0}, ProductID: {1}, Token: {2}", purchase.Id, purchase.ProductId, purchase.PurchaseToken);
        }
      }
      else
      {
        await logger.LogInfoAsync(COMPONENT_NAME, "Purchase had a state other than Purchased, so acknowledgement was not attempted. ID: {0}, ProductID: {1}, Token: {2}, State: {3}", purchase.Id, purchase.ProductId, purchase.PurchaseToken, purchase.State.ToString());
      }
    }

    private async Task AddPurchaseAwaitingServerRegistrationAsync(InAppBillingPurchase purchase)
    {
      var existing = await GetPurchasesAwaitingServerRegistrationAsync();

      await logger.LogInfoAsync(COMPONENT_NAME, "Adding purchase ID {0} to registration queue. Current count: {1}", purchase.Id, existing.Count);

      // Deduplicates by purchase Id, so adding the same purchase twice leaves one queue entry.
      if (existing.Where(p => p.Id == purchase.Id).Count() == 0)
      {
        existing.Add(purchase);
        await SetPurchasesAwaitingServerRegistrationAsync(existing);
        await logger.LogInfoAsync(COMPONENT_NAME, "Successfully added purchase ID {0} to registration queue. Current count: {1}", purchase.Id, existing.Count);
      }
      else
      {
        await logger.LogInfoAsync(COMPONENT_NAME, "The purchase was already in the registration queue.");
      }
    }

    private async Task RemovePurchaseAwaitingServerRegistrationAsync(InAppBillingPurchase purchase)
    {
      var existing = await GetPurchasesAwaitingServerRegistrationAsync();

      await logger.LogInfoAsync(COMPONENT_NAME, "Removing purchase {0} from registration queue. Current count: {1}", purchase.Id, existing.Count);

      // Removes only the first entry with a matching Id, then saves the list and reads it back to
      // log the stored count.
      var match = existing.Where(p => p.Id == purchase.Id).FirstOrDefault();

      if (match != null)
      {
        existing.Remove(match);
        await SetPurchasesAwaitingServerRegistrationAsync(existing);
        var current = await GetPurchasesAwaitingServerRegistrationAsync();
        await logger.LogInfoAsync(COMPONENT_NAME, "Successfully removed purchase {0} from registration queue. Current count: {1}", purchase.Id, current.Count);
      }
      else
        await logger.LogInfoAsync(COMPONENT_NAME, "The purchase was not present in the registration queue.");
    }

    private async Task<List<InAppBillingPurchase>> GetPurchasesAwaitingServerRegistrationAsync()
    {
      List<InAppBillingPurchase> purchases = new List<InAppBillingPurchase>();

      string jsonFromStore = await datastore.GetValueAsync(PURCHASES_AWAITING_SERVER_REGISTRATION);

      // With no stored value the queue is an empty list; otherwise the whole stored JSON array is
      // read back.
      if (jsonFromStore != null)
      {
        purchases = Newtonsoft.Json.JsonConvert.DeserializeObject<List<InAppBillingPurchase>>(jsonFromStore);
      }

      return purchases;
    }

    private async Task SetPurchasesAwaitingServerRegistrationAsync(List<InAppBillingPurchase> purchases)
    {
      var serializedPurchases = Newtonsoft.Json.JsonConvert.SerializeObject(purchases);
      await datastore.SetValueAsync(PURCHASES_AWAITING_SERVER_REGISTRATION, serializedPurchases);
    }
  }
}
