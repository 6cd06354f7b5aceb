using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuaviLio.DataSyncFramework {
    // The change log a DataSyncManager keeps, with the replica's last sync times and source ID.
    public interface IDataSyncDataStore {
        // Stores the change; earlier changes to the same record can be marked Deleted.
        Task AddChangeAsync(DataSyncChange change, bool invalidateSupersededChanges);

        Task<IEnumerable<DataSyncChange>> GetChangesOccurringAfterAsync(string userID, DateTimeOffset after, string recordID, int skip, int take);

        Task<IEnumerable<DataSyncChange>> GetChangesAcceptedAfterAsync(string userID, DateTimeOffset after, string excludeSourceID, int skip, int take);

        Task<bool> HasSupersedingChanges(string userID, DateTimeOffset after, string recordID);

        Task DeleteChangesOccurringBeforeAsync(string userID, DateTimeOffset before, string recordID);

        // Master only: purges at most maxChangesToDelete changes and returns how many went.
        Task<int> CleanUpChangesOccurringBeforeAsync(DateTimeOffset before, int maxChangesToDelete);

        Task<DateTimeOffset> GetLastSyncTimeAsync(string userID);

        Task SetLastSyncTimeAsync(string userID, DateTimeOffset lastSyncTime);

        Task<string> GetSourceIDAsync();
    }
}
