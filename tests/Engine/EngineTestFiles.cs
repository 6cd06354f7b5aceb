using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using QuaviLio.DataSyncFramework;
using QuaviLio.Meltetec.Common.Payments;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore;
using QuaviLio.SatoriReader.Mobile.Engine.DataSync;

namespace QuaviLio.Tests.Engine
{
    /// <summary>
    /// A file manager over a fresh temp folder, one subfolder per storage type.
    /// </summary>
    public class TempFileManager : SimpleFileManagerBase
    {
        public string Root { get; } = Path.Combine(Path.GetTempPath(), "satori-tests-" + Guid.NewGuid().ToString("N"));

        public override string GetLocalStoragePath(SimpleFileManagerStorageType type)
        {
            var path = Path.Combine(this.Root, type.ToString());
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>
    /// The data store and the data sync manager on files in a temp folder, sharing one
    /// SyncItemProvider as SatoriReaderEngine.CreateAsync builds them.
    /// </summary>
    public class DataSyncFixture
    {
        public SatoriReaderDataStore DataStore { get; private set; }
        public SatoriReaderDataSyncManager DataSyncManager { get; private set; }

        public static async Task<DataSyncFixture> CreateAsync()
        {
            var fileManager = new TempFileManager();
            var logger = new SimpleFileLogger(fileManager);
            var folder = fileManager.GetLocalStoragePath(SimpleFileManagerStorageType.Persistent);
            var syncItemProvider = new SyncItemProvider();
            return new DataSyncFixture
            {
                DataStore = await SatoriReaderDataStore.CreateAsync(folder, "SatoriReaderDataStore", syncItemProvider, logger),
                DataSyncManager = await SatoriReaderDataSyncManager.CreateAsync(folder, "DataSyncDataStore", syncItemProvider, logger)
            };
        }
    }

    /// <summary>
    /// The engine's subscription manager over the billing stand-in, with no plans of its own.
    /// </summary>
    public class BillingSubscriptionManager : SubscriptionManagerBase
    {
        public BillingSubscriptionManager(ILogger logger) : base(logger) { }

        public override string SubscriptionFinePrintMarkup => "";

        protected override Task<bool> AssociatePurchaseWithSatoriReaderUserAccount(InAppBillingPurchase purchase) => Task.FromResult(false);

        protected override Task<IEnumerable<PaymentProviderPlan>> GetSatoriReaderPlansAsync() => Task.FromResult<IEnumerable<PaymentProviderPlan>>(new List<PaymentProviderPlan>());
    }
}
