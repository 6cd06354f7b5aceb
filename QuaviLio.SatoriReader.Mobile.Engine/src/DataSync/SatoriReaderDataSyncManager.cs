/*
 * Runs client-to-server data synchronization for a signed-in user on top of the base
 * DataSyncManager, exchanging changes with the "/api/syncs" endpoint in one or more round trips
 * until neither side reports more pending changes. CreateAsync builds the datastore and attaches
 * the logger, and every sync then passes through the private overload, which holds a one-slot
 * semaphore so only one pass runs at a time. The cancellation source, SyncIsRunning, the
 * last-success time and the unsynchronized-changes flag are shared state that the sync pass,
 * CancelInProgressSyncs and the ChangeAdded handler all read or write.
 */
using QuaviLio.DataSyncFramework;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataSync
{
    public class SatoriReaderDataSyncManager : DataSyncManager
    {
        private static readonly string COMPONENT_NAME = nameof(SatoriReaderDataSyncManager);
        private static readonly int VERSION = 1;

        /// <summary>
        /// Created with an initial count of 1, so it acts as a mutex: a second sync waits in
        /// WaitAsync until the first releases it in its finally block.
        /// </summary>
        private SemaphoreSlim syncSemaphore;
        /// <summary>
        /// Assigned only inside a running sync pass and set back to null in its finally block, so
        /// CancelInProgressSyncs sees it only while a pass is in progress.
        /// </summary>
        private CancellationTokenSource syncCancellationSource;
        private ILogger logger;

        public bool SyncIsRunning { get; private set; }
        public DateTimeOffset WhenLastSuccessfullySynchronized { get; private set; }
        /// <summary>
        /// Set to true by the ChangeAdded handler and cleared only when a sync pass finishes with
        /// OK.
        /// </summary>
        public bool HasLocalUnsynchronizedChanges { get; private set; }

        private SatoriReaderDataSyncManager(
            IDataSyncDataStore datastore,
            ISyncItemProvider syncItemProvider,
            DataStoreType location)
            : base(datastore, syncItemProvider, location)
        {
            this.syncSemaphore = new SemaphoreSlim(1);
            // Ties local edits made through the base manager to the HasLocalUnsynchronizedChanges
            // flag.
            this.ChangeAdded += SatoriReaderDataSyncManager_ChangeAdded;
        }

        /// <summary>
        /// Needed because the constructor is private and the datastore can only be created
        /// asynchronously; the logger is set after construction, so syncs must start only after
        /// this returns.
        /// </summary>
        public static async Task<SatoriReaderDataSyncManager> CreateAsync(
            string dataSyncDataStoreDirectory,
            string dataStoreFileName,
            ISyncItemProvider syncItemProvider,
            ILogger logger)
        {
            var dataStore = await SatoriReaderDataSyncDataStore.CreateAsync(
                dataSyncDataStoreDirectory,
                dataStoreFileName);

            var dataSyncManager = new SatoriReaderDataSyncManager(dataStore, syncItemProvider, DataStoreType.Replica);
            dataSyncManager.logger = logger;

            return dataSyncManager;
        }

        public void CancelInProgressSyncs()
        {
            if ((this.syncCancellationSource != null) && this.SyncIsRunning)
            {
                try
                {
                    this.syncCancellationSource.Cancel();
                }
                catch (ObjectDisposedException)
                {
                    // If the object was disposed due to a race
                    // condition we can just ignore this exception
                    // as we don't need to call cancel anymore.
                }
            }
        }

        public void Close()
        {
            // Closes the datastore only when it is the concrete SatoriReader type; any other
            // datastore is left open.
            if (this.datastore is SatoriReaderDataSyncDataStore)
            {
                ((SatoriReaderDataSyncDataStore)this.datastore).Close();
            }
        }

        /// <summary>
        /// Tries an incremental sync first. If the server rejects it with
        /// FullSyncRequired, a full sync is run only when performFullSyncIfRequired
        /// allows it. The two passes each take the semaphore separately, so another sync can run
        /// between them.
        /// </summary>
        internal async Task<DataSyncResult> PerformClientToServerSync(
            UserSession session,
            bool performFullSyncIfRequired,
            IProgress<SatoriReaderDataSyncProgress> progress)
        {
            var result = await this.PerformClientToServerSync(
                session,
                DataSyncType.Incremental,
                progress);

            if (result == DataSyncResult.FullSyncRequired)
            {
                if (performFullSyncIfRequired == false)
                {
                    // Incremental sync is pointless because it can't work on this
                    // device and we don't perform full syncs, so just return.
                    return DataSyncResult.FullSyncRequired;
                }

                return await this.PerformClientToServerSync(
                    session,
                    DataSyncType.Full,
                    progress);
            }

            return result;
        }

        private async Task<DataSyncResult> PerformClientToServerSync(
            UserSession session,
            DataSyncType syncType,
            IProgress<SatoriReaderDataSyncProgress> progress)
        {
            // Waits with no timeout or token, so a caller blocks here until any earlier pass has
            // finished.
            await this.syncSemaphore.WaitAsync();

            await this.logger.LogInfoAsync(COMPONENT_NAME, "Starting sync for user: {0}, sync type: {1}",
                session.EmailAddress,
                syncType);

            try
            {
                // The using statement both stores the source in the field and disposes it on exit,
                // which is why CancelInProgressSyncs must tolerate ObjectDisposedException.
                using (this.syncCancellationSource = new CancellationTokenSource())
                {
                    this.SyncIsRunning = true;

                    var url = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/api/syncs");
                    // Null on the first round trip; later trips send the ID returned by the server
                    // so it can link them to the same operation.
                    string syncOperationID = null;

                    int completedRoundTrips = 0;

                // Target of the goto at the end of each round trip, so everything from here on
                // repeats once per exchange with the server.
                gotoNextRoundTrip:

                    progress.Report(
                        SatoriReaderDataSyncProgress.FromMessage(
                        "Synchronizing your data (" + (completedRoundTrips + 1) + ")..."));

                    var requestStopwatch = Stopwatch.StartNew();

                    var request = await this.PrepareSynchronizationRequestAsync(
                        session.UserID,
                        syncType,
                        syncOperationID,
                        SatoriReaderDataSyncManager.VERSION);

                    requestStopwatch.Stop();
                    await this.logger.LogInfoAsync(
                        COMPONENT_NAME,
                        "Created sync request in {0} ms.", requestStopwatch.ElapsedMilliseconds);

                    var responseStopwatch = Stopwatch.StartNew();

                    var responseJson = await NetworkUtilities.ApiPostAsync(
                        url,
                        request,
                        session.Token,
                        this.syncCancellationSource.Token);

                    responseStopwatch.Stop();
                    await this.logger.LogInfoAsync(
                        COMPONENT_NAME,
                        "Received sync response in {0} ms.", responseStopwatch.ElapsedMilliseconds);

                    // A cancellation noticed after the post returns is reported as Error, since
                    // there is no distinct cancelled result.
                    if (this.syncCancellationSource.Token.IsCancellationRequested)
                    {
                        await this.logger.LogInfoAsync(COMPONENT_NAME, "Sync cancelled. Exiting.");

                        return DataSyncResult.Error;
                    }

                    var result = JsonConvert.DeserializeObject<SyncResult>(responseJson);
                    // ChangesForReplica may be null, in which case the count is logged as 0.
                    await this.logger.LogInfoAsync(COMPONENT_NAME, "Deserialized response. Result: {0}, Count: {1}, HasMore: {2}",
                        result.Result,
                        result.ChangesForReplica?.Count() ?? 0,
                        result.HasMore);

                    // Returning FullSyncRequired unchanged lets the public overload
                    // detect it and retry with a full sync.
                    if ((result.Result == DataSyncResult.FullSyncRequired)
                        || (result.Result == DataSyncResult.Error))
                    {
                        progress.Report(
                            SatoriReaderDataSyncProgress.FromMessage(
                            "Synchronization encountered errors."));

                        await this.logger.LogInfoAsync(COMPONENT_NAME, "Exiting with error: {0}", result.ErrorMessage);

                        return result.Result;
                    }

                    var applyingStopwatch = Stopwatch.StartNew();

                    // Uses the inherited SyncAsync to apply the server's result locally before the
                    // next request is prepared.
                    await this.SyncAsync(result);

                    applyingStopwatch.Stop();
                    await this.logger.LogInfoAsync(
                        COMPONENT_NAME,
                        "Applied server changes in {0} ms.", applyingStopwatch.ElapsedMilliseconds);

                    // Carries the server's operation ID into the next request.
                    syncOperationID = result.SyncOperationID;
                    completedRoundTrips++;
                    await this.logger.LogInfoAsync(
                        COMPONENT_NAME,
                        "Round trips completed so far: {0}", completedRoundTrips);

                    // If either side has more changes pending we go around again
                    if (request.HasMore || result.HasMore)
                    {
                        goto gotoNextRoundTrip;
                    }

                    // Nothing more to exchange, we're done
                    this.WhenLastSuccessfullySynchronized = DateTimeOffset.UtcNow;
                    this.HasLocalUnsynchronizedChanges = false;

                    await this.logger.LogInfoAsync(COMPONENT_NAME, "Synchronization complete.");

                    return DataSyncResult.OK;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including network or JSON failures, ends the pass as Error
                // instead of reaching the caller.
                progress.Report(
                    SatoriReaderDataSyncProgress.FromMessage(
                        "Encountered an unexpected exception and was unable to complete synchronization."));

                await this.logger.LogErrorAsync(ex,
                    COMPONENT_NAME,
                    "Encountered an unexpected exception during synchronization.");

                return DataSyncResult.Error;
            }
            finally
            {
                // Runs on every exit path, including the returns inside the loop, so the semaphore
                // is always released and the running state reset.
                this.syncSemaphore.Release();
                this.syncCancellationSource = null;
                this.SyncIsRunning = false;
            }
        }

        private void SatoriReaderDataSyncManager_ChangeAdded(DataSyncChange change,
            DataSyncManager dataSyncManager)
        {
            this.HasLocalUnsynchronizedChanges = true;
        }
    }
}
