using System.Collections.Generic;

namespace QuaviLio.DataSyncFramework {
    // The set of SyncItems a DataSyncManager works with.
    public interface ISyncItemProvider {
        IEnumerable<ISyncItem> GetAllSyncItems();

        // Null when no item has that name.
        ISyncItem GetSyncItem(string name);

        // The item registered for records of type T.
        ISyncItem GetSyncItem<T>();

        void RegisterSyncItem<T>(ISyncItem item);
    }
}
