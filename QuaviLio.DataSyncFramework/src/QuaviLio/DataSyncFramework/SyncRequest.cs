using System;
using System.Collections.Generic;

namespace QuaviLio.DataSyncFramework {
    // One page of a sync that a replica sends to the master.
    public class SyncRequest {
        // Unique per request; the master's SyncResult echoes it.
        public string TransactionID { get; set; }
        public string SyncOperationID { get; set; }
        public DataSyncType RequestType { get; set; }
        public string UserID { get; set; }
        public string SourceID { get; set; }
        public int DataVersion { get; set; }
        // The replica's last sync time; the master sends changes accepted after it.
        public DateTimeOffset SynchronizedThrough { get; set; }
        public IEnumerable<DataSyncChange> ChangesFromReplica { get; set; }
        // The replica has more changes to send after these.
        public bool HasMore { get; set; }
        // The master's paging state from the previous result; null on the first request.
        public PageState PageState { get; set; }
    }
}
