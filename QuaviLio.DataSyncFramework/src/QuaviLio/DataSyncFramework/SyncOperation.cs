using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace QuaviLio.DataSyncFramework {
    // A replica's sync in progress: its requests and the master's results, kept in memory by ID
    // until the last page has gone both ways.
    public class SyncOperation {
        private static readonly ConcurrentDictionary<string, SyncOperation> operations = new ConcurrentDictionary<string, SyncOperation>();

        private readonly List<SyncRequest> requests = new List<SyncRequest>();

        public string ID { get; private set; }
        public string UserID { get; private set; }
        public string SourceID { get; private set; }
        public int DataVersion { get; private set; }
        public DataSyncType RequestType { get; private set; }
        // The replica's last sync time when the operation started.
        public DateTimeOffset LastSyncTime { get; private set; }
        public DateTimeOffset WhenReplicaIncrementalSyncStarted { get; private set; }
        // How many of the replica's changes have been sent so far.
        public int NextIncrementalSkip { get; private set; }
        public List<SyncResult> Results { get; private set; } = new List<SyncResult>();

        // Done when the last request and its result both have nothing more to send.
        public bool IsCompleted {
            get {
                var last = this.Results.LastOrDefault();
                return last != null && !last.HasMore && this.GetRequest(last.TransactionID)?.HasMore == false;
            }
        }

        // Null for a null or unknown ID.
        public static SyncOperation Get(string syncOperationID) {
            if (syncOperationID == null) {
                return null;
            }
            SyncOperation operation;
            operations.TryGetValue(syncOperationID, out operation);
            return operation;
        }

        public static SyncOperation Create(string userID, string sourceID, int dataVersion, DataSyncType type, DateTimeOffset lastSyncTime) {
            var operation = new SyncOperation() {
                ID = Guid.NewGuid().ToString(),
                UserID = userID,
                SourceID = sourceID,
                DataVersion = dataVersion,
                RequestType = type,
                LastSyncTime = lastSyncTime,
                WhenReplicaIncrementalSyncStarted = DateTimeOffset.UtcNow
            };
            operations[operation.ID] = operation;
            return operation;
        }

        // The next request of this operation, carrying the master's latest page state.
        public SyncRequest CreateRequest(IEnumerable<DataSyncChange> changes, bool hasMore) {
            var request = new SyncRequest() {
                TransactionID = Guid.NewGuid().ToString(),
                SyncOperationID = this.ID,
                RequestType = this.RequestType,
                UserID = this.UserID,
                SourceID = this.SourceID,
                DataVersion = this.DataVersion,
                SynchronizedThrough = this.LastSyncTime,
                ChangesFromReplica = changes.ToList(),
                HasMore = hasMore,
                PageState = this.Results.LastOrDefault()?.PageState
            };
            this.NextIncrementalSkip += request.ChangesFromReplica.Count();
            this.requests.Add(request);
            return request;
        }

        public SyncRequest GetRequest(string transactionID) {
            return this.requests.FirstOrDefault(r => r.TransactionID == transactionID);
        }

        public bool IsInitialRequest(SyncRequest request) {
            return this.requests.FirstOrDefault() == request;
        }

        // A completed operation leaves the registry.
        public void AddResult(SyncResult result) {
            this.Results.Add(result);
            if (this.IsCompleted) {
                operations.TryRemove(this.ID, out _);
            }
        }
    }
}
