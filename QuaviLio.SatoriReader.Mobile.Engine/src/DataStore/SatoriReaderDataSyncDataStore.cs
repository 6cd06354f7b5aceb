/*
 * Implements the sync framework's data store over SQLite. It keeps a per-user log of
 * DataSyncChangeEntity rows, plus key/value rows holding each user's last sync time and a
 * generated source ID. Instances come only from CreateAsync, which creates both tables before
 * returning. The "after" queries load every matching row and then sort and page it in memory, and
 * the "before" queries feed deletion and superseding. AddChangeAsync can rewrite earlier changes
 * to a record as Deleted instead of removing them, and HasSupersedingChanges ignores rows marked
 * that way.
 */
using QuaviLio.DataSyncFramework;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.DataSync.Entities;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore
{
    /// <summary>
    /// A <see cref="SQLiteDataStore"/> and implementation of <see cref="IDataSyncDataStore"/>.
    /// </summary>
    public class SatoriReaderDataSyncDataStore
        : SQLiteDataStore, IDataSyncDataStore
    {
        /// <summary>
        /// Per-user key, so a user ID of "u1" reads and writes the row keyed "LastSyncTime_u1".
        /// </summary>
        private string LAST_SYNC_TIME_FORMAT = "LastSyncTime_{0}";
        /// <summary>
        /// Key of the single row that holds this store's generated source ID.
        /// </summary>
        private readonly string SOURCE_NAME_KEY = "SourceName";

        /// <summary>
        /// The base constructor creates the folder if needed and opens the file formed by joining
        /// dbPath and fileName.
        /// </summary>
        private SatoriReaderDataSyncDataStore(string dbPath, string fileName)
            : base(System.IO.Path.Combine(dbPath, fileName))
        { }

        /// <summary>
        /// The constructor is private, so callers always receive a store whose tables already
        /// exist.
        /// </summary>
        public static async Task<SatoriReaderDataSyncDataStore> CreateAsync(string dbPath, string fileName)
        {
            var datastore = new SatoriReaderDataSyncDataStore(dbPath, fileName);
            await datastore.InitializeTablesAsync();

            return datastore;
        }

        /// <summary>
        /// The new row is saved before superseding runs, and superseding matches only strictly
        /// earlier WhenOccurred values, so the new change is never marked itself. A null RecordID
        /// turns off the record filter, so every earlier change of that user is marked.
        /// </summary>
        public async Task AddChangeAsync(DataSyncChange change, bool invalidateSupersededChanges)
        {
            var c = DataSyncChangeEntity.FromDataSyncChange(change);

            await this.InsertOrReplaceAsync(c);

            if (invalidateSupersededChanges)
            {
                //earlier changes to the same record are marked as deleted
                var superseededChanges = await GetChangeEntitiesBeforeAsync(change.UserID, change.WhenOccurred, null, change.RecordID);

                foreach (var item in superseededChanges)
                {
                    // Rows are kept but rewritten one at a time; InsertOrReplaceAsync overwrites
                    // by ID, so no duplicate rows appear.
                    item.Operation = DataSyncOperation.Deleted.ToString();

                    await this.InsertOrReplaceAsync(item);
                } 
            }
        }

        /// <summary>
        /// Removes rows whose WhenOccurred is strictly before the bound; a null recordID covers
        /// every record of the user.
        /// </summary>
        public async Task DeleteChangesOccurringBeforeAsync(string userID, DateTimeOffset before, string recordID)
        {
            var changes = await GetChangeEntitiesBeforeAsync(userID, before, null, recordID);
            
            await DeleteChangeEntitiesAsync(changes);
        }

        /// <summary>
        /// Uses acceptance time instead, across all records of the user.
        /// </summary>
        public async Task DeleteChangesAcceptedBeforeAsync(string userID, DateTimeOffset before)
        {
            var changes = await GetChangeEntitiesBeforeAsync(userID, null, before, null);
            
            await DeleteChangeEntitiesAsync(changes);
        }

        /// <summary>
        /// Issues one delete per row; no transaction wraps the loop.
        /// </summary>
        private async Task DeleteChangeEntitiesAsync(IEnumerable<DataSyncChangeEntity> changes)
        {
            foreach (var c in changes)
            {
                await this.DeleteAsync(c);
            }
        }

        public Task<int> CleanUpChangesOccurringBeforeAsync(DateTimeOffset before, int maxChangesToDelete)
        {
            // This store always throws here.
            throw new NotImplementedException("This method is only intended to be called on the master.");
        }

        public async Task<IEnumerable<DataSyncChange>> GetChangesOccurringAfterAsync(string userID, DateTimeOffset after, string recordID, int skip, int take)
        {
            return (await GetChangeEntitiesAfterAsync(userID, after, null, recordID, null, skip, take))
                    .Select(e => e.ToDataSyncChange()); 
        }

        /// <summary>
        /// A null excludeSourceID keeps every source; results are ordered by WhenAccepted.
        /// </summary>
        public async Task<IEnumerable<DataSyncChange>> GetChangesAcceptedAfterAsync(string userID, DateTimeOffset after, string excludeSourceID, int skip, int take)
        {
            return (await GetChangeEntitiesAfterAsync(userID, null, after, null, excludeSourceID, skip, take))
                    .Select(e => e.ToDataSyncChange()); 
        }

        public async Task<bool> HasSupersedingChanges(string userID, DateTimeOffset after, string recordID)
        {
            var changes = await GetChangeEntitiesAfterAsync(userID, after, null, recordID, null, -1, -1);

            // True when any row for the record occurred strictly after the bound without being
            // marked Deleted by AddChangeAsync.
            return changes.Where(i => i.Operation != DataSyncOperation.Deleted.ToString()).Count() > 0;
        }

        /// <summary>
        /// At least one time bound is required, and all comparisons are strict. When both bounds
        /// are given, a row must pass both, but sorting uses WhenOccurred.
        /// </summary>
        private async Task<IEnumerable<DataSyncChangeEntity>> GetChangeEntitiesAfterAsync(string userID, DateTimeOffset? occurredAfter, DateTimeOffset? acceptedAfter, string recordID, string excludeSourceID, int skip, int take)
        {
            if(occurredAfter == null && acceptedAfter == null)
            {
                throw new ArgumentException("You must specified either an occurred and accepted datetime.");
            }

            // Placeholders only; each comparison in the predicate is reached only when its
            // nullable bound is set.
            var occurred = occurredAfter == null ? DateTimeOffset.MinValue : occurredAfter.Value;
            var accepted = acceptedAfter == null ? DateTimeOffset.MinValue : acceptedAfter.Value;

            var results = (await GetAllAsync<DataSyncChangeEntity>(e =>
                             e.UserID == userID &&
                            (occurredAfter == null || e.WhenOccurred > occurred) &&
                            (acceptedAfter == null || e.WhenAccepted > accepted) &&
                            (recordID == null || e.RecordID == recordID) &&
                            (excludeSourceID == null || e.SourceID != excludeSourceID)));

            //local sorting in ascending order
            IEnumerable<DataSyncChangeEntity> sortedResults;

            // Ordering and paging happen after every match is loaded, so the SQL query itself is
            // not limited.
            if (occurredAfter != null)
            {
                sortedResults = results.OrderBy(i => i.WhenOccurred);
            }
            else
            {
                sortedResults = results.OrderBy(i => i.WhenAccepted);
            }

            // Skip treats zero or a negative count as nothing to skip, and take -1 means no limit;
            // with 10 matches, skip 3 and take 4 return matches 4 to 7 in ascending order.
            var page = sortedResults.Skip(skip);

            if (take > -1)
            {
                page = page.Take(take);
            }

            return page;
        }

        /// <summary>
        /// Returns the unsorted matches with strict less-than bounds and no paging; callers delete
        /// or rewrite every row it returns.
        /// </summary>
        private async Task<IEnumerable<DataSyncChangeEntity>> GetChangeEntitiesBeforeAsync(string userID, DateTimeOffset? occurredBefore, DateTimeOffset? acceptedBefore, string recordID)
        {
            if (occurredBefore == null && acceptedBefore == null)
            {
                throw new ArgumentException("You must specified either an occurred and accepted datetime.");
            }

            var occurred = occurredBefore == null ? DateTimeOffset.MaxValue: occurredBefore.Value;
            var accepted = acceptedBefore == null ? DateTimeOffset.MaxValue : acceptedBefore.Value;

            var results = await GetAllAsync<DataSyncChangeEntity>(e =>
                             e.UserID == userID &&
                            (occurredBefore == null || e.WhenOccurred < occurred) &&
                            (acceptedBefore == null || e.WhenAccepted < accepted) &&
                            (recordID == null || e.RecordID == recordID));

            return results;
        }

        public async Task<DateTimeOffset> GetLastSyncTimeAsync(string userID)
        {
            var key = string.Format(LAST_SYNC_TIME_FORMAT, userID);

            var entity = (await GetFirstOrDefaultAsync<KeyDataValueEntity>(i => i.Key == key));

            // A user with no stored time gets DateTimeOffset.MinValue.
            if (entity == null)
            {
                return DateTimeOffset.MinValue;
            }
            else
            {
                return DateTimeOffset.Parse(entity.Value);
            }
        }

        public async Task SetLastSyncTimeAsync(string userID, DateTimeOffset lastSyncTime)
        {
            var key = string.Format(LAST_SYNC_TIME_FORMAT, userID);

            var entity = (await GetFirstOrDefaultAsync<KeyDataValueEntity>(i => i.Key == key));

            // An existing row is reused so its ID stays the same and InsertOrReplaceAsync
            // overwrites it instead of adding a second row for the key.
            if (entity == null)
            {
                entity = new KeyDataValueEntity()
                {
                    Key = key
                };
            }

            // Stored in UTC using the round-trip "o" format, which GetLastSyncTimeAsync parses
            // back.
            entity.Value = lastSyncTime.ToUniversalTime().ToString("o");

            await this.InsertOrReplaceAsync(entity);
        }

        public async Task<string> GetSourceIDAsync()
        {
            var entity = (await GetFirstOrDefaultAsync<KeyDataValueEntity>(i => i.Key == SOURCE_NAME_KEY));

            // On first call a new GUID string is created and saved, and later calls return that
            // same stored value.
            if (entity == null)
            {
                var value = Guid.NewGuid().ToString();

                entity = new KeyDataValueEntity()
                {
                    Key = SOURCE_NAME_KEY,
                    Value = value
                };

                await this.InsertOrReplaceAsync(entity);
            }

            return entity.Value;
        }

        private async Task InitializeTablesAsync()
        {
            await this.CreateTableAsync<DataSyncChangeEntity>();
            await this.CreateTableAsync<KeyDataValueEntity>();
        }
    }
}
