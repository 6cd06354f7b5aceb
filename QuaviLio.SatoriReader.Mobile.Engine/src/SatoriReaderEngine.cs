using QuaviLio.DataSyncFramework;
using QuaviLio.SatoriReader.Mobile.Engine.DataSync;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
	public class SatoriReaderEngine
	{
		public ArticleHierarchyManager ArticleHierarchy { get; private set; }
		public ISimpleFileManager FileManager { get; private set; }
		public UserManager UserManager { get; private set; }
		public SatoriReaderDataStore DataStore { get; private set; }
		public SatoriReaderDataSyncManager DataSyncManager { get; set; }
		public SyncManager SyncManager { get; set; }
		public ISubscriptionManager SubscriptionManager { get; private set; }
		public ILogger Logger { get; private set; }

		public static SatoriReaderEngine Current { get; private set; }

		readonly string SATORI_READER_DATA_STORE_FILENAME = "SatoriReaderDataStore";
		readonly string DATA_SYNC_DATA_STORE_FILENAME = "DataSyncDataStore";

		private SatoriReaderEngine() { }

		/// <summary>
		/// Builds the engine in dependency order and publishes it as Current only after every
		/// component exists. The subscription manager is stored here but not initialized;
		/// ReinitializeSubscriptionManager does that.
		/// </summary>
		public static async Task<SatoriReaderEngine> CreateAsync(ISimpleFileManager fileManager, ISubscriptionManager subscriptionManager, ILogger logger)
		{
			var engine = new SatoriReaderEngine();
			engine.Logger = logger;
			engine.FileManager = fileManager;
			engine.UserManager = new UserManager(engine.FileManager, engine.Logger);

			var syncItemProvider = new SyncItemProvider();
			
			// AwaitInit data store and DataSync managers.
			await engine.UserManager.RestorePreviousSessionAsync();
			// The data store and the sync manager share one SyncItemProvider instance, so both see
			// the same set of sync item types.
			engine.DataStore = await SatoriReaderDataStore.CreateAsync(engine.FileManager.GetLocalStoragePath(SimpleFileManagerStorageType.Persistent), engine.SATORI_READER_DATA_STORE_FILENAME, syncItemProvider, logger);
			engine.DataSyncManager = await SatoriReaderDataSyncManager.CreateAsync(engine.FileManager.GetLocalStoragePath(SimpleFileManagerStorageType.Persistent), engine.DATA_SYNC_DATA_STORE_FILENAME, syncItemProvider, engine.Logger);
			// The article hierarchy reads from the data store, so it must be created after
			// DataStore is assigned.
			engine.ArticleHierarchy = await ArticleHierarchyManager.CreateAsync(engine.FileManager, engine.DataStore, engine.Logger);

			// Subscription manager uses the data store, so can't init until that is ready.
			engine.SubscriptionManager = subscriptionManager;

			// SyncManager needs all of the other sub-components.
			engine.SyncManager = new SyncManager(engine.UserManager, engine.SubscriptionManager, engine.DataSyncManager, engine.ArticleHierarchy, engine.DataStore, engine.Logger);

			// Current is set only after a fully built engine exists, so code that reads it never
			// sees a half-initialized engine.
			Current = engine;

			return engine;
		}

		/// <summary>
		/// Intended to be called once after an ISubscriptionManager is provided to SatoriReaderEngine.CreateAsync, but can
		/// be used by external code (if necessary) to attempt an ISubscriptionManager reinitialization.
		/// </summary>
		public async Task ReinitializeSubscriptionManager()
		{
			// This requires a restored session, because CurrentUserSession supplies the user ID
			// and token.
			await SubscriptionManager.InitAsync(this.DataStore, this.UserManager.CurrentUserSession.UserID, this.UserManager.CurrentUserSession.Token);
		}
	}
}
