// Stand-in for the app's web API server: POST /api/syncs, two-way sync of user data between a
// user's devices. The master side of the app's own DataSyncManager does the work; this file gives
// it a change log and one record store per sync item, kept in the server state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuaviLio.DataSyncFramework;

namespace QuaviLio.SatoriReader.StandInServer
{
    /// <summary>A change as the master accepted it.</summary>
    public class AcceptedChange
    {
        public DataSyncChange Change { get; set; }
        public DateTimeOffset WhenAccepted { get; set; }
    }

    /// <summary>The current state of one synchronized record, as its latest payload.</summary>
    public class SyncRecord
    {
        public string SyncItemName { get; set; }
        public string RecordID { get; set; }
        public string Payload { get; set; }
    }

    public static class SyncEndpoints
    {
        #region Constants

        /// <summary>The sync items of the app's data store (their Name and DefaultOrder).</summary>
        private static readonly Tuple<string, int>[] SYNC_ITEMS = new[]
        {
            Tuple.Create("UserReviewCard", 0), Tuple.Create("UserReviewCardStatistics", 10), Tuple.Create("UserReviewCardContext", 20),
            Tuple.Create("UserActivityScoreIncrement", 0), Tuple.Create("UserActivityScore", 0), Tuple.Create("UserArticleStatus", 0),
            Tuple.Create("UserArticleView", 0), Tuple.Create("UserArticleInstanceBookmark", 0), Tuple.Create("UserCustomKnownKanji", 0),
            Tuple.Create("UserFavoriteSeries", 0), Tuple.Create("UserPreference", 0)
        };

        #endregion

        public static void Map(IEndpointRouteBuilder app, ServerState state)
        {
            var manager = new DataSyncManager(new MasterSyncDataStore(state), new MasterSyncItemProvider(SYNC_ITEMS.Select(i => (ISyncItem)new MasterSyncItem(state, i.Item1, i.Item2)).ToList()), DataStoreType.Master);

            app.MapPost("/api/syncs", async (HttpRequest request) =>
            {
                var syncRequest = await ApiResults.ReadBodyAsync<SyncRequest>(request);
                var session = ApiResults.GetUserSession(request, state);
                if (syncRequest == null || session == null || session.UserID != syncRequest.UserID)
                {
                    return ApiResults.Json(new SyncResult { TransactionID = syncRequest?.TransactionID, SyncOperationID = syncRequest?.SyncOperationID, Result = DataSyncResult.Error, ErrorMessage = "You must be signed in as the user whose data is synchronized." });
                }
                var result = await manager.SyncAsync(syncRequest);
                lock (state.Lock)
                {
                    state.Save();
                }
                return ApiResults.Json(result);
            });
        }
    }

    /// <summary>
    /// The master's sync items, looked up by name (QuaviLio.DataSyncFramework's SyncItemProvider
    /// keys items by record type, and here every item holds the same record type).
    /// </summary>
    public class MasterSyncItemProvider : ISyncItemProvider
    {
        private readonly List<ISyncItem> items;

        public MasterSyncItemProvider(List<ISyncItem> items)
        {
            this.items = items;
        }

        public IEnumerable<ISyncItem> GetAllSyncItems()
        {
            return this.items;
        }

        public ISyncItem GetSyncItem(string name)
        {
            return this.items.FirstOrDefault(i => i.Name == name);
        }

        public ISyncItem GetSyncItem<T>()
        {
            return null;
        }

        public void RegisterSyncItem<T>(ISyncItem item)
        {
            this.items.Add(item);
        }
    }

    /// <summary>
    /// One kind of user record on the master: it keeps each record's latest payload, which a full
    /// sync sends back as it is.
    /// </summary>
    public class MasterSyncItem : ISyncItem
    {
        private static readonly string ACTIVITY_SCORE = "UserActivityScore";
        private static readonly string ACTIVITY_SCORE_INCREMENT = "UserActivityScoreIncrement";

        private readonly ServerState state;

        public MasterSyncItem(ServerState state, string name, int defaultOrder)
        {
            this.state = state;
            this.Name = name;
            this.DefaultOrder = defaultOrder;
        }

        public string Name { get; }
        public int DefaultOrder { get; }
        public bool NeedsFinalization => false;

        // The master's records change only through synchronized changes.
        public event OnApplicationDataChanged ApplicationDataChanged { add { } remove { } }

        public Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
        {
            lock (this.state.Lock)
            {
                if (this.Name == ACTIVITY_SCORE_INCREMENT)
                {
                    this.AddToActivityScore(change);
                    return Task.FromResult(DataSyncOperation.Ignore);
                }
                var records = this.GetRecords(change.UserID);
                var existing = records.FirstOrDefault(r => r.SyncItemName == this.Name && r.RecordID == change.RecordID);
                if (change.Operation == DataSyncOperation.Create || change.Operation == DataSyncOperation.Update)
                {
                    if (existing == null)
                    {
                        records.Add(new SyncRecord { SyncItemName = this.Name, RecordID = change.RecordID, Payload = change.Payload });
                    }
                    else
                    {
                        existing.Payload = change.Payload;
                    }
                    return Task.FromResult(change.Operation);
                }
                if (change.Operation == DataSyncOperation.Delete)
                {
                    records.Remove(existing);
                    return Task.FromResult(DataSyncOperation.Delete);
                }
                return Task.FromResult(DataSyncOperation.Ignore);
            }
        }

        public async Task ImportAsync(IEnumerable<DataSyncChange> changes)
        {
            foreach (var change in changes)
            {
                await this.ApplyChangeAsync(change);
            }
        }

        public Task DeleteAllRecordsAsync(string userID)
        {
            lock (this.state.Lock)
            {
                this.GetRecords(userID).RemoveAll(r => r.SyncItemName == this.Name);
            }
            return Task.CompletedTask;
        }

        public string Serialize(object item)
        {
            return ((SyncRecord)item).Payload;
        }

        public object Deserialize(string serialized)
        {
            return new SyncRecord { SyncItemName = this.Name, Payload = serialized };
        }

        public Task<object> FinalizeAsync(object item, int dataVersion)
        {
            return Task.FromResult(item);
        }

        public Task<IEnumerable<object>> GetAllRecordsAsync(string userID, int skip, int take, int dataVersion)
        {
            lock (this.state.Lock)
            {
                return Task.FromResult<IEnumerable<object>>(this.GetRecords(userID).Where(r => r.SyncItemName == this.Name).Skip(skip).Take(take).ToList());
            }
        }

        public string GetRecordID(object item)
        {
            return ((SyncRecord)item).RecordID;
        }

        public Task NotifyChangeAsync<T>(string userID, T item, DataSyncOperation operation)
        {
            return Task.CompletedTask;
        }

        public Task NotifyChangeAsync<T>(string userID, T item, DataSyncOperation operation, int order)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Increments are send-only: the master adds one to the user's score record of its day and
        /// logs that record's new total for the user's other devices.
        /// </summary>
        private void AddToActivityScore(DataSyncChange change)
        {
            var increment = JObject.Parse(change.Payload);
            var date = increment["date"].ToObject<DateTimeOffset>().ToString("yyyy-MM-dd");
            var recordID = $"{ACTIVITY_SCORE}_{change.UserID}_{date}";
            var records = this.GetRecords(change.UserID);
            var record = records.FirstOrDefault(r => r.SyncItemName == ACTIVITY_SCORE && r.RecordID == recordID);
            if (record == null)
            {
                record = new SyncRecord { SyncItemName = ACTIVITY_SCORE, RecordID = recordID, Payload = JsonConvert.SerializeObject(new { UserID = change.UserID, date, score = 0.0 }) };
                records.Add(record);
            }
            var score = JObject.Parse(record.Payload);
            score["score"] = (double)score["score"] + (double)increment["Amount"];
            record.Payload = score.ToString(Formatting.None);

            foreach (var earlier in this.state.SyncChanges.Where(c => c.Change.UserID == change.UserID && c.Change.RecordID == recordID))
            {
                earlier.Change.Operation = DataSyncOperation.Deleted;
            }
            var total = new DataSyncChange { SourceID = change.SourceID, ChangeID = Guid.NewGuid().ToString(), RecordID = recordID, UserID = change.UserID, Operation = DataSyncOperation.Update, SyncItemName = ACTIVITY_SCORE, Payload = record.Payload, WhenOccurred = change.WhenOccurred };
            this.state.SyncChanges.Add(new AcceptedChange { Change = total, WhenAccepted = DateTimeOffset.UtcNow });
        }

        private List<SyncRecord> GetRecords(string userID)
        {
            if (!this.state.SyncRecords.TryGetValue(userID, out var records))
            {
                records = new List<SyncRecord>();
                this.state.SyncRecords[userID] = records;
            }
            return records;
        }
    }

    /// <summary>The master's change log: every accepted change, with when it was accepted.</summary>
    public class MasterSyncDataStore : IDataSyncDataStore
    {
        private static readonly string MASTER_SOURCE_ID = "master";

        private readonly ServerState state;

        public MasterSyncDataStore(ServerState state)
        {
            this.state = state;
        }

        /// <summary>Earlier changes to the same record are marked Deleted and no longer sent.</summary>
        public Task AddChangeAsync(DataSyncChange change, bool invalidateSupersededChanges)
        {
            lock (this.state.Lock)
            {
                if (invalidateSupersededChanges)
                {
                    foreach (var earlier in this.state.SyncChanges.Where(c => c.Change.UserID == change.UserID && c.Change.RecordID == change.RecordID && c.Change.WhenOccurred < change.WhenOccurred))
                    {
                        earlier.Change.Operation = DataSyncOperation.Deleted;
                    }
                }
                this.state.SyncChanges.Add(new AcceptedChange { Change = change, WhenAccepted = DateTimeOffset.UtcNow });
            }
            return Task.CompletedTask;
        }

        public Task<IEnumerable<DataSyncChange>> GetChangesOccurringAfterAsync(string userID, DateTimeOffset after, string recordID, int skip, int take)
        {
            lock (this.state.Lock)
            {
                return Task.FromResult<IEnumerable<DataSyncChange>>(this.state.SyncChanges
                    .Where(c => c.Change.UserID == userID && c.Change.WhenOccurred > after && (recordID == null || c.Change.RecordID == recordID))
                    .OrderBy(c => c.Change.WhenOccurred).Skip(skip).Take(take).Select(c => c.Change).ToList());
            }
        }

        public Task<IEnumerable<DataSyncChange>> GetChangesAcceptedAfterAsync(string userID, DateTimeOffset after, string excludeSourceID, int skip, int take)
        {
            lock (this.state.Lock)
            {
                return Task.FromResult<IEnumerable<DataSyncChange>>(this.state.SyncChanges
                    .Where(c => c.Change.UserID == userID && c.WhenAccepted > after && (excludeSourceID == null || c.Change.SourceID != excludeSourceID) && c.Change.Operation != DataSyncOperation.Deleted)
                    .OrderBy(c => c.WhenAccepted).Skip(skip).Take(take).Select(c => c.Change).ToList());
            }
        }

        public Task<bool> HasSupersedingChanges(string userID, DateTimeOffset after, string recordID)
        {
            lock (this.state.Lock)
            {
                return Task.FromResult(this.state.SyncChanges.Any(c => c.Change.UserID == userID && c.Change.RecordID == recordID && c.Change.WhenOccurred > after && c.Change.Operation != DataSyncOperation.Deleted));
            }
        }

        public Task DeleteChangesOccurringBeforeAsync(string userID, DateTimeOffset before, string recordID)
        {
            lock (this.state.Lock)
            {
                this.state.SyncChanges.RemoveAll(c => c.Change.UserID == userID && c.Change.WhenOccurred < before && (recordID == null || c.Change.RecordID == recordID));
            }
            return Task.CompletedTask;
        }

        public Task<int> CleanUpChangesOccurringBeforeAsync(DateTimeOffset before, int maxChangesToDelete)
        {
            lock (this.state.Lock)
            {
                var obsolete = this.state.SyncChanges.Where(c => c.WhenAccepted < before).Take(maxChangesToDelete).ToList();
                this.state.SyncChanges.RemoveAll(c => obsolete.Contains(c));
                return Task.FromResult(obsolete.Count);
            }
        }

        public Task<DateTimeOffset> GetLastSyncTimeAsync(string userID)
        {
            throw new InvalidOperationException("Only replicas keep a last sync time.");
        }

        public Task SetLastSyncTimeAsync(string userID, DateTimeOffset lastSyncTime)
        {
            throw new InvalidOperationException("Only replicas keep a last sync time.");
        }

        public Task<string> GetSourceIDAsync()
        {
            return Task.FromResult(MASTER_SOURCE_ID);
        }
    }
}
