using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaviLio.DataSyncFramework;

namespace DataSyncManagerNetFramework.SampleImplementations.NullDataSyncManager {
    public class NullSyncItem : ISyncItem {
        // For convenience, the name of a SyncItem defaults to the name of its class.
        public string Name => nameof(NullSyncItem);

        // For convenience, the order of a SyncItem defaults to 0 (no particular order).
        public int DefaultOrder => 0;

        // Most sync items don't need finalization.
        public bool NeedsFinalization => false;

        public event OnApplicationDataChanged ApplicationDataChanged;

        /// <summary>
        /// Reports Update for every change without touching any data, so on the master
        /// MergeChangesAsync still records the change in history.
        /// </summary>
        public Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change) {
            return Task.FromResult(DataSyncOperation.Update);
        }

        public Task ImportAsync(IEnumerable<DataSyncChange> changes) {
            return Task.CompletedTask;
        }

        public Task DeleteAllRecordsAsync(string userID) {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Ignores the payload; FinalizeAsync only passes the returned value through.
        /// </summary>
        public object Deserialize(string serialized) {
            return "Nothing";
        }

        public Task<object> FinalizeAsync(object item, int dataVersion) {
            return Task.FromResult(item);
        }

        /// <summary>
        /// Always returns an empty page, so a full sync contributes no records from this item and
        /// never sets HasMore for it.
        /// </summary>
        public Task<IEnumerable<object>> GetAllRecordsAsync(string userID, int skip, int take, int dataVersion) {
            return Task.FromResult<IEnumerable<object>>(new List<object>());
        }

        // Derive a unique string based on an identifier within the SyncItem.
        public string GetRecordID(object item) {
            // Every item maps to the same record ID, so all changes from this item look like edits
            // to one record when superseding changes are checked.
            return "RecordID";
        }

        /// <summary>
        /// Uses DefaultOrder (0) as the order; the overload below lets callers order changes that
        /// share a timestamp.
        /// </summary>
        public Task NotifyChangeAsync<T>(string userID, T item, DataSyncOperation operation) {
            // Send an event whenever the application tells us something has changed.
            if (ApplicationDataChanged != null) {
                // The event is raised with local time; DateTimeOffset keeps the offset, so
                // comparisons with UTC cutoffs still hold.
                ApplicationDataChanged(userID, this, item, operation, DateTimeOffset.Now, DefaultOrder);
            }
            return Task.CompletedTask;
        }

        public Task NotifyChangeAsync<T>(string userID, T item, DataSyncOperation operation, int order) {
            // Send an event whenever the application tells us something has changed.
            if (ApplicationDataChanged != null) {
                ApplicationDataChanged(userID, this, item, operation, DateTimeOffset.Now, order);
            }
            return Task.CompletedTask;
        }

        public string Serialize(object item) {
            return "Serialized";
        }
    }
}
