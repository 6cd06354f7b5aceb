/*
 * Pairs a user ID with that user's last synchronization time, both stored in public fields the
 * constructor fills.
 */
using System;


namespace QuaviLio.DataSyncFramework {
    public class LastSyncTime {
        public LastSyncTime(string userID, DateTimeOffset lastSync) {
            UserID = userID;
            LastSync = lastSync;
        }

        public string UserID;
        public DateTimeOffset LastSync;
    }
}
