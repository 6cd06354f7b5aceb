using System;

namespace QuaviLio.DataSyncFramework {
    // As an analogy, think of DataSyncChange as a git commit.
    public class DataSyncChange {
        // One of the really cool features about git is that it allows teams to work in a decentralized fashion, because
        // every commit has a unique ID. Similarly, our data sync change has a unique ID so the source can be tracked when
        // synchronized to multiple destinations.
        public String SourceID { get; set; }

        // Each change will have a unique change ID (a GUID).
        public String ChangeID { get; set; }

        // The ID of the record that was changed belonging to the SyncItem with the name indicated by SyncItemName
        public string RecordID { get; set; }

        // The user ID that made the change. Useful for keeping track of change history/cascading changes if needed.
        public String UserID { get; set; }

        // The type of change made to the data.
        public DataSyncOperation Operation { get; set; }

        /// <summary>
        /// Must match an ISyncItem.Name known to the provider; the manager uses it to route apply,
        /// import and finalization.
        /// </summary>
        public string SyncItemName { get; set; }

        // A JSON string that's meaningful to SyncItem, but the DataSyncManager doesn't process it or care about it
        // besides delegating the processing of payload as needed to the corresponding SyncItem.
        public String Payload { get; set; }

        // The DateTimeOffset of when the change was made.
        public DateTimeOffset WhenOccurred { get; set; }

        // Changes occurring at the same time can have an order, so they are applied in the proper order on the replica.
        // Default value must be 0.
        public Int32 Order { get; set; }
    }
}
