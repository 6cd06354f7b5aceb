/*
 * Gives a replica's sync items working defaults, so a subclass supplies only its name, record IDs,
 * deserialization, and how to apply, import and delete records. Serialize and the protected
 * Deserialize<T> wrap Json.NET, FinalizeAsync returns the item as it is, and GetAllRecordsAsync
 * throws. Both NotifyChangeAsync overloads end in one raise of ApplicationDataChanged, stamped
 * with the current UTC time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace QuaviLio.DataSyncFramework {
    // Base of a replica's SyncItems: records travel as JSON, and every change the application
    // reports is handed to the DataSyncManager before NotifyChangeAsync returns.
    public abstract class ReplicaSyncItem : ISyncItem {
        public abstract string Name { get; }

        public virtual int DefaultOrder => 0;

        public virtual bool NeedsFinalization => false;

        public event OnApplicationDataChanged ApplicationDataChanged;

        public abstract Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change);

        public abstract Task ImportAsync(IEnumerable<DataSyncChange> changes);

        public abstract Task DeleteAllRecordsAsync(string userID);

        public abstract string GetRecordID(object item);

        public abstract object Deserialize(string serialized);

        public virtual string Serialize(object item) {
            return JsonConvert.SerializeObject(item);
        }

        protected T Deserialize<T>(string serialized) {
            return JsonConvert.DeserializeObject<T>(serialized);
        }

        public virtual Task<object> FinalizeAsync(object item, int dataVersion) {
            // Nothing is finalized here, which matches NeedsFinalization being false unless a
            // subclass overrides both.
            return Task.FromResult(item);
        }

        // A replica sends changes, never all of its records.
        public virtual Task<IEnumerable<object>> GetAllRecordsAsync(string userID, int skip, int take, int dataVersion) {
            throw new InvalidOperationException("This method should never be called on the replica.");
        }

        public virtual Task NotifyChangeAsync<T>(string userID, T item, DataSyncOperation operation) {
            // The order defaults to DefaultOrder, which is 0 unless overridden.
            return this.NotifyChangeAsync(userID, item, operation, this.DefaultOrder);
        }

        public virtual async Task NotifyChangeAsync<T>(string userID, T item, DataSyncOperation operation, int order) {
            // With no subscriber the change is dropped and the task completes at once.
            if (this.ApplicationDataChanged != null) {
                await this.ApplicationDataChanged(userID, this, item, operation, DateTimeOffset.UtcNow, order);
            }
        }
    }
}
