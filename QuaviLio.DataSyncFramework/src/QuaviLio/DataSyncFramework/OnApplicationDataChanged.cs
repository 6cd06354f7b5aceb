using System;
using System.Threading.Tasks;

namespace QuaviLio.DataSyncFramework {
    // Raised by a SyncItem when the application changed one of its records.
    public delegate Task OnApplicationDataChanged(string userID, ISyncItem syncItem, object item, DataSyncOperation operation, DateTimeOffset whenOccurred, int order);
}
