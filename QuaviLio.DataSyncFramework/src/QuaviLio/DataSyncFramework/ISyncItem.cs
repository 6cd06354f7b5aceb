using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaviLio.DataSyncFramework {
    // One kind of synchronized record: knows how to identify, serialize, apply and import it.
    public interface ISyncItem {
        // Unique among the provider's items; carried in DataSyncChange.SyncItemName.
        string Name { get; }

        // Items are visited in this order in a full sync.
        int DefaultOrder { get; }

        bool NeedsFinalization { get; }

        event OnApplicationDataChanged ApplicationDataChanged;

        // Applies one change and returns the operation actually performed.
        Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change);

        Task ImportAsync(IEnumerable<DataSyncChange> changes);

        Task DeleteAllRecordsAsync(string userID);

        string Serialize(object item);

        object Deserialize(string serialized);

        Task<object> FinalizeAsync(object item, int dataVersion);

        Task<IEnumerable<object>> GetAllRecordsAsync(string userID, int skip, int take, int dataVersion);

        string GetRecordID(object item);

        Task NotifyChangeAsync<T>(string userID, T item, DataSyncOperation operation);

        Task NotifyChangeAsync<T>(string userID, T item, DataSyncOperation operation, int order);
    }
}
