using System;
using System.Collections.Generic;

namespace QuaviLio.DataSyncFramework {
    // The master's answer to one SyncRequest.
    public class SyncResult {
        public string TransactionID { get; set; }
        public string SyncOperationID { get; set; }
        public DataSyncResult Result { get; set; }
        public string ErrorMessage { get; set; }
        public IEnumerable<DataSyncChange> ChangesForReplica { get; set; }
        // What the replica stores as its last sync time once the operation completes.
        public DateTimeOffset SynchronizedThrough { get; set; }
        public PageState PageState { get; set; }
        // The master has more changes to send.
        public bool HasMore { get; set; }
    }
}
