using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaviLio.DataSyncFramework {
    // Responsible for storing the collection of changes, preparing and processing synchronization requests.
    public class DataSyncManager {
        /// <summary>
        /// Raised only after the change has been stored, and only for changes made through
        /// AddChangeAsync, not for merged ones.
        /// </summary>
        public delegate void OnChangeAdded(DataSyncChange change, DataSyncManager dataSyncManager);
        public event OnChangeAdded ChangeAdded;

        // The underlying physical data store.
        protected IDataSyncDataStore datastore;

        private readonly DataStoreType location;
        private String sourceName;
        private ISyncItemProvider syncItemProvider;
        /// <summary>
        /// Page limits; each query asks for one extra row to find out whether another page exists
        /// without counting.
        /// </summary>
        private int maxTakeFull = 500;
        private int maxTakeIncremental = 500;

        /// <summary>
        /// The PageState key for incremental paging through the change log, kept apart from the
        /// full-sync keys that use SyncItem names.
        /// </summary>
        private readonly String DATA_SYNC_CHANGE_SYNC_ITEM_NAME = "DataSyncChange";
        private readonly TimeSpan INCREMENTAL_SYNC_MAX_INTERVAL = TimeSpan.FromDays(90);
        private readonly TimeSpan OBSOLETE_CHANGE_CLEANUP_SAFETY_MARGIN = TimeSpan.FromDays(90);

        /// <summary>
        /// Set only by the unit-test hook; when present it replaces the computed purge cutoff.
        /// </summary>
        private DateTimeOffset? unitTestCleanUpObsoleteChangesCutoff;

        /// <summary>
        /// Subscribes to items that exist now; items registered later through RegisterSyncItem are
        /// not subscribed here.
        /// </summary>
        public DataSyncManager(IDataSyncDataStore datastore, ISyncItemProvider syncItemProvider, DataStoreType location) {
            this.datastore = datastore;
            this.syncItemProvider = syncItemProvider;
            this.location = location;
            // Need to subscribe to changes from each sync item
            foreach (var syncItem in syncItemProvider.GetAllSyncItems()) {
                syncItem.ApplicationDataChanged += ISyncItem_ApplicationDataChanged;
            }
        }

        // Generic function to register a SyncItem.
        protected void RegisterSyncItem<T>(ISyncItem item) {
            syncItemProvider.RegisterSyncItem<T>(item);
        }


        // Set the max take values; use only when unit-testing.
        public void UnitTestOnlySetMaxTakeValues(int maxTakeFull, int maxTakeIncremental) {
            this.maxTakeFull = maxTakeFull;
            this.maxTakeIncremental = maxTakeIncremental;
        }

        // Set the cleanup cutoff; use only when unit-testing.
        public void UnitTestOnlySetCleanUpObsoleteChangesCutoff(DateTimeOffset cutoff) {
            unitTestCleanUpObsoleteChangesCutoff = cutoff;
        }

        // Get the datastore; use only when unit-testing.
        public IDataSyncDataStore UnitTestOnlyGetDataStore() {
            return datastore;
        }

        // Event that is fired when a SyncItem's data has changed. When the change occurs on a replica, the change is saved
        // in the local datastore so that change can be synchronized to the master later. Note that when the master
        // applies a change, all of the replicas have to be informed of that change, so that they, too, can stash the
        // master's change locally for later synchronization.
        private async Task ISyncItem_ApplicationDataChanged(string userID, ISyncItem syncItem, object item, DataSyncOperation operation, DateTimeOffset whenOccurred, int order) {
            // The handler is async; a SyncItem that awaits the event (ReplicaSyncItem) returns from
            // NotifyChangeAsync only once the change is stored.
            await this.AddChangeAsync(userID, syncItem, item, operation, whenOccurred, order);
        }

        // Add a data change to the local replica to be synchronized to the master.
        public async Task AddChangeAsync<T>(string userID, ISyncItem syncItem, T item, DataSyncOperation operation, DateTimeOffset whenOccurred, int order) {
            // Figure out the RecordID of the item on which the change was made. SyncItem, not DataSyncManager, knows how
            // to do this because it knows about the structure of the data. DataSyncManager just delegates it to the
            // SyncItem.
            String recordID = syncItem.GetRecordID(item);

            // Fetch the name of the SyncItem from the item itself
            String syncItemName = syncItem.Name;

            // Serialize the item so that it can be synchronized later. Serialization of the data is the responsibility of
            // the SyncItem, not the DataSyncManager. DataSyncManager just delegates serialization of the item to it.
            // This is what the JSON Payload is about.
            String payload = syncItem.Serialize(item);

            // Create the new change item.
            var change = new DataSyncChange() {
                // UID of the user that made the change.
                UserID = userID,

                // SourceID of the local data replica.
                SourceID = await GetSourceIDAsync(),

                // A unique ID for that particular change.
                ChangeID = Guid.NewGuid().ToString(),

                // Record the name of the SyncItem on which the change was made, so we can bounce the data around later and have
                // the data synchronizer be able to figure out what Sync item to call to process the change.
                SyncItemName = syncItemName,

                // The record identifier of that item.
                RecordID = recordID,

                // The serialized payload data, represented in JSON.
                Payload = payload,

                // The type of change made (create, delete, update).
                Operation = operation,

                // Record the time at which the change was made.
                WhenOccurred = whenOccurred,

                // Record the order of the change relative to other changes that occurred at the same time.
                Order = order
            };

            // First commit the change to the datastore for incremental synchronization later.
            await datastore.AddChangeAsync(change, invalidateSupersededChanges: true);
            // Fired after the datastore write, so listeners only see changes that were persisted.
            if (ChangeAdded != null) {
                ChangeAdded(change, this);
            }
        }


        // Given a request, process the request and respond with a synchronization operation.

        // Logic is different depending on whether the synchronization request is initial, full, or incremental.
        public async Task<SyncResult> SyncAsync(SyncRequest request) {
            // This function doesn't implement getting multi-page sync results. That logic is implemented in the child
            // processing functions. This function should be called only on the master.
            if (location == DataStoreType.Replica)
                throw new InvalidOperationException("This method is only intended to be called on the master.");

            // Any exception thrown before the try blocks reaches the caller; later failures come
            // back as an Error result.
            return await ProcessSynchronizationRequestAsync(request);
        }

        // Apply the results of a synchronization request.
        public async Task SyncAsync(SyncResult result) {
            if (location == DataStoreType.Master)
                throw new InvalidOperationException("This method is only intended to be called on the replica.");

            // Error or FullSyncRequired results are thrown here, before any local data is deleted
            // or changed.
            if (result.Result != DataSyncResult.OK)
                throw new InvalidOperationException("There was an unexpected error in the synchronization result.");

            await ProcessSynchronizationResultAsync(result);
        }

        // Assemble a synchronization request. This logic is the same whether the request is for an initial, a full, or
        // an incremental synchronization. Replica only; not for use on the master.
        public async Task<SyncRequest> PrepareSynchronizationRequestAsync(String userID, DataSyncType type, String syncOperationID, Int32 dataVersion) {
            // Ensure this function is only called by a replica
            if (location == DataStoreType.Master)
                throw new InvalidOperationException("This method is only intended to be called on the replica.");

            // SyncOperationID, if specified, is the ID of an existing returned from a previous sync to continue
            // requesting a paginated full sync response, or to catch pagination errors.
            var operation = SyncOperation.Get(syncOperationID);

            // If there's no corresponding SyncOperation in memory, create a new SyncOperation and save it in memory.
            if (operation == null) {
                // The last sync time read here becomes the operation's starting point, which is
                // later used to pick changes and to clean up after an incremental sync.
                operation = SyncOperation.Create(userID, await GetSourceIDAsync(), dataVersion, type, await GetLastSyncTimeAsync(userID));
            }

            // This part of the logic runs regardless of whether the sync is initial, full, or incremental.
            var changeSet = await GetChangesForMasterAsync(operation);

            // Create and return a synchronization request
            return operation.CreateRequest(changeSet.Changes, changeSet.HasMore);
        }

        // Logic for processing sync requests differs depending on whether the sync is initial, full, or incremental.
        // For initial, data sync is treated as a full sync operation. For both initial and full sync, the replica's
        // full copy of all the data is returned.
        // For incremental, only the changes made within the specified time interval are returned.
        private async Task<SyncResult> ProcessSynchronizationRequestAsync(SyncRequest request) {
            // Is it normal incremental sync?
            if (request.RequestType == DataSyncType.Incremental)
                return await ProcessIncrementalSynchronizationRequestAsync(request);
            // Received a request to do either an initial or full synchronization.
            return await ProcessFullSynchronizationRequestAsync(request);
        }

        // Process an incremental synchronization request.
        private async Task<SyncResult> ProcessIncrementalSynchronizationRequestAsync(SyncRequest request) {
            // Echoing the transaction and operation IDs lets the replica match this result to its
            // outstanding request.
            var result = new SyncResult() {
                TransactionID = request.TransactionID,
                SyncOperationID = request.SyncOperationID
            };

            // For incremental synchronization, the last-synchronized time has to be less than 90 days. If it's earlier,
            // that's as good as an expiration, in which case the replica must perform a full synchronization. If a
            // replica hasn't synchronized in that time, changes are purged.
            if (!OperationIsSufficientlyRecentForIncrementalSync(request.SynchronizedThrough)) {
                // Changes are not merged, so the replica keeps its pending changes and can send
                // them again after a full sync.
                result.Result = DataSyncResult.FullSyncRequired;
                result.ErrorMessage = "A full sync is required.";
                result.ChangesForReplica = null;
                return result;
            }

            // All changes within a specific batch must have same user that made the change
            if (request.ChangesFromReplica.Where(change => change.UserID != request.UserID).Count() > 0) {
                result.Result = DataSyncResult.Error;
                result.ErrorMessage = "All data sync changes within a particular batch must be for the user named in the request.";
                result.ChangesForReplica = null;
                return result;
            }
            // Used only when the request carries no PageState; otherwise the first page's start
            // time is kept, so every page covers the same window.
            DateTimeOffset whenSyncStartedInitially = DateTimeOffset.UtcNow;
            // Incremental synchronization must ultimately return a pagestate, even if the request is not part of a
            // paginated request. This is so the client doesn't have to keep track of the state. In the case of
            // incremental sync, the PageState we return always represents the state we initially returned to the
            // client. This way, the client can reissue a request to resubmit changes back to the master if they were
            // missed, or just in case the number of changes to be returned is greater than the page limit, in which
            // case they will be paginated in accordance with the page state.
            var pageState = PageState.CopyOrCreate(request.PageState, whenSyncStartedInitially);
            try {
                // Merge the changes from the replica passed in the sync request.
                await MergeChangesAsync(request.ChangesFromReplica);

                // Now that we've merged the changes, choose the appropriate changes to return based on time (after
                // specified last synchronized time). Page the output according to the pagestate.
                var data = await GetChangesForReplicaAsync(request, pageState);
                result.Result = DataSyncResult.OK;
                result.ErrorMessage = null;
                result.ChangesForReplica = data.Changes;
                // Based on the first page's start time minus 2 seconds; for example a start of
                // 12:00:00 gives 11:59:58, so a change written at the boundary is sent again
                // rather than lost.
                result.SynchronizedThrough = GetSynchronizedThrough(data.NewPageState.InitialRequestMasterWhenStarted);
                result.PageState = data.NewPageState;
                result.HasMore = data.HasMore;
            } catch {
                result.Result = DataSyncResult.Error;
                result.ChangesForReplica = null;
                result.ErrorMessage = "An unexpected error occurred and the replica changes could not be merged.";
            }
            return result;
        }

        // Process an initial or a full synchronization request.
        private async Task<SyncResult> ProcessFullSynchronizationRequestAsync(SyncRequest request) {
            var result = new SyncResult() {
                // Make sure the synchronization result has the same Transaction ID as the original request.
                TransactionID = request.TransactionID,

                // Return the SyncOperationID as well so if calling with PageState != null, the replica can get the
                // corresponding SyncOperation.
                SyncOperationID = request.SyncOperationID
            };

            // Accumulate a list of changes to be processed by the replica.
            var allChanges = new List<DataSyncChange>();

            // Track the time at which the sync started (at least, the first request)
            var whenSyncStartedInitially = DateTimeOffset.UtcNow;

            // If we're in the middle of a paginated request, make a copy of the existing PageState object so we can track this
            // replica's pagination status in a non-destructive way. If PageState is null, create a new PageState
            // object.
            var pageState = PageState.CopyOrCreate(request.PageState, whenSyncStartedInitially);

            // Keep track of the total number of records that we've read across all SyncItems so far.
            int totalTakenSoFar = 0;

            // Assume there are no more records to sync until we find evidence for this hypothesis.
            bool hasMore = false;

            // Each item continues from its own Skip in PageState, so a later page starts where the
            // previous one stopped for every item.
            try {
                // Iterate in the appropriate order
                foreach (var item in syncItemProvider.GetAllSyncItems().OrderBy(i => i.DefaultOrder)) {
                    PageStateItem pageStateItem = pageState.GetOrCreateItem(item.Name);
                    // One budget is shared by all items; for example with maxTakeFull 500 and 480
                    // already taken, the next item gets at most 20.
                    int take = maxTakeFull - totalTakenSoFar;
                    // The budget is used up before this item, so it may still have records;
                    // HasMore is set and the loop stops.
                    if (take <= 0) {
                        hasMore = true;
                        break;
                    }
                    // Fetch one more record than requested
                    IEnumerable<Object> records = await item.GetAllRecordsAsync(request.UserID, pageStateItem.Skip, take + 1, request.DataVersion);
                    // Counting the enumerable runs it again; the item's result needs to give the
                    // same records each time it is enumerated.
                    if (records != null && records.Count() > 0) {
                        // If we got back more records than needed, there are more records yet to accumulate
                        if (records.Count() > take)
                            hasMore = true;
                        records = records.Take(take);
                        totalTakenSoFar += records.Count();
                        pageStateItem.Skip += records.Count();
                        // Full sync sends records as Create with WhenOccurred set to MinValue, so
                        // they sort before any real change; the ChangeIDs are new and SourceID is
                        // left unset.
                        var changes = records.Select(r => new DataSyncChange { UserID = request.UserID, ChangeID = Guid.NewGuid().ToString(), SyncItemName = item.Name, RecordID = item.GetRecordID(r), Operation = DataSyncOperation.Create, Payload = item.Serialize(r), WhenOccurred = DateTimeOffset.MinValue });
                        allChanges.AddRange(changes);
                    }
                }

                // Don't assign input request as result of the operation so we don't end up ping-ponging the same data back
                // and forth.
                result.ChangesForReplica = allChanges;
                result.Result = DataSyncResult.OK;
                // The same start time is used for every page, so the final SynchronizedThrough
                // does not depend on how many pages there were.
                result.SynchronizedThrough = GetSynchronizedThrough(pageState.InitialRequestMasterWhenStarted);
                result.PageState = pageState;
                result.HasMore = hasMore;
            } catch (Exception e) {
                result.ErrorMessage = "Unexpected error while processing full synchronization request: " + e.Message;
                result.Result = DataSyncResult.Error;
            }
            return result;
        }

        // Process a result of a synchronization request.
        private async Task ProcessSynchronizationResultAsync(SyncResult result) {
            // Ignore the result if the corresponding synchronization request is no longer available. Could happen if
            // there's a crash, e.g. The state is invalid and we can't proceed.
            SyncOperation operation = SyncOperation.Get(result.SyncOperationID);
            // Operations live only in memory, so a restart between request and result ends up
            // here.
            if (operation == null)
                throw new ArgumentException("No outstanding sync operation found that corresponds to the specified operation ID. " + result.SyncOperationID);

            // Reject mismatched synchronization transaction ids. This is a basic sanity check and shouldn't actually occur.
            SyncRequest request = operation.GetRequest(result.TransactionID);
            if (request == null)
                throw new ArgumentException("No outstanding sync request found that corresponds to the specified transaction ID. " + result.TransactionID);

            // Reject data that was supposed to have been returned only to one user--not to all users. Shouldn't happen.
            if (result.ChangesForReplica.Where(i => i.UserID != request.UserID).Count() > 0) {
                throw new ArgumentException("Received one or more changes for a user other than the one for whom the sync request was made. Aborting.");
            }

            // Record the result in the sync operation.
            operation.AddResult(result);

            // Perform initial sync operation (delete all local data, then apply changes from master)
            if (operation.RequestType == DataSyncType.Initial)
                if (operation.IsInitialRequest(request))
                    await DeleteAllReplicaData(operation.UserID);

            // An initial sync imports the changes; any other sync applies them one by one.
            if (operation.RequestType == DataSyncType.Initial)
                await ImportChangesAsync(result.ChangesForReplica);
            else
                await ApplyChangesAsync(result.ChangesForReplica);

            // Delete all of the change history up to and including the last synchronization request, if performing
            // incremental synchronization.
            await CleanUpReplicaChangesIfNecessaryAsync(operation);

            // Update the last sync time of the replica so that future synchronization requests reference the correct
            // incremental date.
            await UpdateLastSyncTimeIfNecessaryAsync(operation);

            // The caller can inspect the result object for additional information. E.g. HasMore indicates that the
            // sync operation should be called again to acquire the next set of results.
        }

        // Retrieve a list of changes to send to the master.
        private async Task<DataSyncChangeSet> GetChangesForMasterAsync(SyncOperation operation) {
            // Request type "initial" means master should return all data and no changes.
            if (operation.RequestType == DataSyncType.Initial)
                return new DataSyncChangeSet {
                    Changes = new List<DataSyncChange>(),
                    HasMore = false,
                    NewPageState = null
                };

            // First get the skip value, from which to take more data.
            var skip = operation.NextIncrementalSkip;

            // Run a query that returns one more than the max number of records allowed in a page. If we got back more
            // records than the maximum allowed, remember that there are more records to be fetched.
            var retrievedChanges = await datastore.GetChangesOccurringAfterAsync(operation.UserID, DateTimeOffset.MinValue, null, skip, maxTakeIncremental + 1);
            // Measured before Ignore filtering, so a page can be short and still report more.
            bool hasMore = retrievedChanges.Count() > maxTakeIncremental;

            // Modify the output to ensure it doesn't exceed the max number of records allowable for a page; exclude
            // IGNORE records from the output.
            var takenChanges = retrievedChanges.Take(maxTakeIncremental).Where(p => p.Operation != DataSyncOperation.Ignore);

            // If any of the items marked for synchronization are not yet finalized, they should be finalized now before
            // sending them to the master.
            var finalizedChanges = await FinalizeChangesAsync(takenChanges, operation.DataVersion);

            // Return the output.
            return new DataSyncChangeSet {
                Changes = finalizedChanges,
                HasMore = hasMore
            };
        }

        // Return the appropriate list of changes for the replica, and track pagination in a copy of the page state.
        private async Task<DataSyncChangeSet> GetChangesForReplicaAsync(SyncRequest request, PageState state) {
            // Do a little sanity check for incremental data. This shouldn't really ever happen, since we check it
            // earlier on.
            if (!OperationIsSufficientlyRecentForIncrementalSync(request.SynchronizedThrough))
                // This check could be avoided later since we perform it in the caller.
                throw new InvalidOperationException("The last-synchronized date is too far in the past to do an incremental sync.");

            // While the replica still has more changes to send, return nothing and keep the page state as it is.
            if (request.HasMore)
                return new DataSyncChangeSet {
                    Changes = new List<DataSyncChange>(),
                    HasMore = false,
                    NewPageState = state
                };

            // Next get the skip value, from which to take more data.
            var skip = state?.Items?.Where(i => i.Name == DATA_SYNC_CHANGE_SYNC_ITEM_NAME)?.FirstOrDefault()?.Skip ?? 0;

            // Run a query that returns one more than the max number of items allowed in a page. If we got back more
            // items than the maximum allowed, remember that there are more records to be fetched.
            var acceptedChanges = await datastore.GetChangesAcceptedAfterAsync(request.UserID, request.SynchronizedThrough, request.SourceID, skip, maxTakeIncremental + 1);
            var hasMore = acceptedChanges.Count() > maxTakeIncremental;

            // Modify the output to ensure it doesn't exceed the max number of records allowable for a page
            var retrievedChanges = acceptedChanges.Take(maxTakeIncremental);

            // Account for skipped records
            var skipAmount = skip + retrievedChanges.Count();

            // Modify in a copy so as not to break state tracking.
            PageState newPageState = state.Copy();
            newPageState.SetOrCreateItem(DATA_SYNC_CHANGE_SYNC_ITEM_NAME, skipAmount);

            // Exclude IGNORE records from the output.
            var takenChanges = retrievedChanges.Where(p => p.Operation != DataSyncOperation.Ignore);

            // If any of the items marked for synchronization are not yet finalized, they should be finalized now before
            // sending them back to the replica.
            var finalizedChanges = await FinalizeChangesAsync(takenChanges, request.DataVersion);

            // Return the output.
            return new DataSyncChangeSet {
                Changes = finalizedChanges,
                HasMore = hasMore,
                NewPageState = newPageState
            };
        }

        // Given a collection of user changes, ensure all change metadata is applied in the proper order, then
        // instantiate the actual data and pass the operations off to the companion SyncItem's apply change function
        // that can do whatever it needs to - for example, import a file from the file system or import data into the
        // corresponding table.
        private async Task MergeChangesAsync(IEnumerable<DataSyncChange> changes) {
            // Applying changes in time order, then by Order, makes the last write win when the
            // same record appears more than once in a batch.
            var orderedChanges = changes.OrderBy(change => change.WhenOccurred).ThenBy(change => change.Order);
            foreach (DataSyncChange change in orderedChanges) {
                ISyncItem syncItem = syncItemProvider.GetSyncItem(change.SyncItemName);
                if (syncItem != null) {
                    // Ignore the change if it has been superseded by later changes
                    if (await datastore.HasSupersedingChanges(change.UserID, change.WhenOccurred, change.RecordID)) {
                        continue;
                    }

                    // Apply the change
                    var operation = await syncItem.ApplyChangeAsync(change);

                    // Only capture history for operations that were actually applied.
                    if (operation != DataSyncOperation.Ignore) {
                        // The operation may have changed; the SyncItem reports the operation it actually performed.
                        change.Operation = operation;

                        // Stored with the operation that was actually applied, and as the accepted
                        // change used by later incremental pages for other replicas.
                        await datastore.AddChangeAsync(change, invalidateSupersededChanges: true);
                    }
                }
            }
        }

        // Generic function to apply data sync changes.
        private async Task ApplyChangesAsync(IEnumerable<DataSyncChange> changes) {
            // No superseding check and no history are recorded on the replica; the master has
            // already resolved conflicts.
            var orderedChanges = changes.OrderBy(change => change.WhenOccurred).ThenBy(change => change.Order);
            foreach (DataSyncChange change in orderedChanges) {
                ISyncItem syncItem = syncItemProvider.GetSyncItem(change.SyncItemName);
                if (syncItem != null) {
                    await syncItem.ApplyChangeAsync(change);
                }
            }
        }

        // Import changes that were sent to this app from a master. For each group of changes, import them by
        // delegating the import to the corresponding SyncItem.
        private async Task ImportChangesAsync(IEnumerable<DataSyncChange> changes) {
            // Group them by related SyncItem - anything associated with the same SyncItem can be imported together.
            var changeGroups = changes.GroupBy(i => i.SyncItemName);
            foreach (var group in changeGroups) {

                // Determine which SyncItem handles the others in this group.
                var syncItemName = group.First().SyncItemName;
                // Every change in the group shares this name, so the first change is enough.
                var syncItem = syncItemProvider.GetSyncItem(syncItemName);

                // Delegate the actual import to the SyncItem.
                var groupAsEnumerable = group.AsEnumerable();
                await syncItem.ImportAsync(groupAsEnumerable);
            }
        }

        // Given a list of SyncItems, group them by type and finalize them as a group.
        private async Task<IEnumerable<DataSyncChange>> FinalizeChangesAsync(IEnumerable<DataSyncChange> changes, int dataVersion) {
            var finalizedChanges = new List<DataSyncChange>();
            var changeByItemType = changes.GroupBy(c => c.SyncItemName);
            foreach (var changeGroup in changeByItemType) {
                // Determine if needs finalization
                var item = changeGroup.FirstOrDefault();
                if (item != null) {
                    // Acquire the SyncItem corresponding to the sync change.
                    var syncItem = syncItemProvider.GetSyncItem(item.SyncItemName);
                    // Changes for unknown SyncItems are passed through unfinalized instead of
                    // being dropped.
                    if (syncItem == null || syncItem.NeedsFinalization == false) {
                        // Most syncitems don't need finalization, in those cases short circuit this step.
                        finalizedChanges.AddRange(changeGroup);
                    } else {
                        // Ask the appropriate SyncItem to finalize each SyncItem.
                        foreach (var change in changeGroup) {
                            // Each payload is deserialized, finalized for the requested data
                            // version and serialized again, changing the change object in place.
                            var deserialized = syncItem.Deserialize(change.Payload);
                            var finalized = await syncItem.FinalizeAsync(deserialized, dataVersion);
                            change.Payload = syncItem.Serialize(finalized);
                            finalizedChanges.Add(change);
                        }
                    }
                }
            }
            // The output is grouped by SyncItem, so the original order across items is not kept;
            // the receiver sorts again when it applies the changes.
            return finalizedChanges;
        }

        // Delete all records of the user in all sync items. This function gets called on the first request of an
        // initial synchronization. After execution of this function, the local datastore should be a blank slate
        // for that user, so it's ready to accept data from the master.
        private async Task DeleteAllReplicaData(string userID) {
            IEnumerable<ISyncItem> syncItems = syncItemProvider.GetAllSyncItems();
            foreach (var item in syncItems) {
                await item.DeleteAllRecordsAsync(userID);
            }
        }

        // Get the last sync time of the replica.
        private async Task<DateTimeOffset> GetLastSyncTimeAsync(string userID) {
            // Only meaningful for a replica to know when it was last synchronized. If a master is calling this method,
            // there's probably a bug.
            if (location == DataStoreType.Replica)
                return await datastore.GetLastSyncTimeAsync(userID);
            throw new InvalidOperationException("GetLastSyncTimeAsync can only be called by replica instances.");
        }

        // Set the last-synchronized time for a specific user.
        private async Task UpdateLastSyncTimeIfNecessaryAsync(SyncOperation operation) {
            // The operation must be complete, with no extra results to get, before we can update the last sync time.
            if (location != DataStoreType.Replica)
                throw new InvalidOperationException("GetLastSyncTimeAsync can only be called by replica instances.");
            // The value saved is the last page's SynchronizedThrough, which is the first page's
            // start time minus 2 seconds.
            if (operation.IsCompleted)
                await datastore.SetLastSyncTimeAsync(operation.UserID, operation.Results.Last().SynchronizedThrough);
        }

        // Given a last-synchronized date and time, determine whether the date is sufficiently recent to permit an
        // incremental synchronization request from that time-forward.
        private bool OperationIsSufficientlyRecentForIncrementalSync(DateTimeOffset whenOccurred) {
            // The check is strict: a time exactly 90 days old is not recent enough.
            return whenOccurred > DateTimeOffset.UtcNow.Subtract(INCREMENTAL_SYNC_MAX_INTERVAL);
        }

        /// <summary>
        /// Deletes local changes older than the point where this incremental sync started, which
        /// have by then been sent to the master.
        /// </summary>
        private async Task CleanUpReplicaChangesIfNecessaryAsync(SyncOperation operation) {
            if (operation.RequestType != DataSyncType.Incremental)
                return;

            if (operation.IsCompleted)
                await datastore.DeleteChangesOccurringBeforeAsync(operation.UserID, operation.WhenReplicaIncrementalSyncStarted, null);
        }

        // Delete any obsolete data change records
        public async Task<Int32> CleanUpObsoleteChangesAsync() {
            if (location != DataStoreType.Master)
                throw new InvalidOperationException("This method is only intended to be called on the master.");

            // Delete any change that was accepted before the cutoff.

            // Add extra wiggle-room to allow any devices that abandoned update attempts (due to unhandled exceptions)
            // time to retry. This way, we don't need to enumerate the list of devices syncing against the master.
            DateTimeOffset cutoff;
            if (unitTestCleanUpObsoleteChangesCutoff.HasValue) {
                cutoff = unitTestCleanUpObsoleteChangesCutoff.Value;
            } else {
                // 90 days plus a 90-day margin means changes older than about 180 days are purged,
                // well past the point where a replica would have to do a full sync anyway.
                cutoff = DateTimeOffset.UtcNow.Subtract(INCREMENTAL_SYNC_MAX_INTERVAL).Subtract(OBSOLETE_CHANGE_CLEANUP_SAFETY_MARGIN);
            }
            // Run the cleanup statement for a batch of at most 10000 changes.
            return await datastore.CleanUpChangesOccurringBeforeAsync(cutoff, 10000);
        }

        // Get the SourceID of the local datastore.
        private async Task<String> GetSourceIDAsync() {
            // The SourceID is requested many times, so don't do the work twice
            if (sourceName == null) {
                sourceName = await datastore.GetSourceIDAsync();
            }
            // Cached after the first lookup; a null result from the datastore is looked up again
            // on the next call.
            return sourceName;
        }

        private DateTimeOffset GetSynchronizedThrough(DateTimeOffset whenSyncStartedInitially) {
            // Add a few extra seconds of wiggle time to avoid missed edits, if a new change -- with a previous
            // timestamp -- is added for any reason.
            return whenSyncStartedInitially.Subtract(TimeSpan.FromSeconds(2));
        }
    }
}
