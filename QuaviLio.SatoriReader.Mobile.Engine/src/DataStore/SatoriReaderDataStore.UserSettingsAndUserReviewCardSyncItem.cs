/*
 * Applies incoming review-card sync changes to the local store, and reads and writes the user's
 * settings (preferences, custom known kanji and favorite series) with change notifications to the
 * sync system. The settings constructor registers four sync items with the owning store's sync
 * item provider, which the setters later fetch with GetSyncItem<T> to report their writes. Setters
 * write the local row first and then notify, so a notification failure leaves the local write in
 * place. Imports bulk-insert the incoming rows and then prune logical duplicates. Most public
 * settings reads and writes wrap failures in UserFriendlyException.
 */
using QuaviLio.DataSyncFramework;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities;
using QuaviLio.Meltetec.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore
{
    public partial class SatoriReaderDataStore : SQLite.SQLiteDataStore, IKeyValueDataStore
    {

        #region SatoriReaderDataStoreUserReviewCards
        public partial class SatoriReaderDataStoreUserReviewCards
        {

            #region UserReviewCardSyncItem

            /// <summary>
            /// Bridges review-card changes between the sync framework and the owning review-card
            /// store: it deserializes payloads into UserReviewCard objects and turns them into
            /// store calls.
            /// </summary>
            private class UserReviewCardSyncItem : QuaviLio.DataSyncFramework.ReplicaSyncItem
            {

                /// <summary>
                /// Set once in the constructor; every read and write in this item goes through it.
                /// </summary>
                private SatoriReaderDataStoreUserReviewCards dataStoreUserReviewCards;
                public UserReviewCardSyncItem(SatoriReaderDataStoreUserReviewCards dataStoreUserReviewCards)
                {
                    this.dataStoreUserReviewCards = dataStoreUserReviewCards;
                }

                /// <summary>
                /// Type name reported to the sync framework; GetRecordID uses the same text as its
                /// prefix.
                /// </summary>
                public override string Name
                {
                    get
                    {
                        return "UserReviewCard";
                    }
                }

                /// <summary>
                /// Returns Create or Delete when that change was applied locally. It returns Error
                /// when a Create finds its card ID already present, when the operation is neither
                /// Create nor Delete, or when the store throws.
                /// </summary>
                public override async Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
                {
                    // Deserialization happens before the try block, so a malformed payload throws
                    // to the caller instead of producing Error.
                    var upstream = this.Deserialize<UserReviewCard>(change.Payload);
                    // The user and set key scopes every lookup, insert and delete below to one
                    // user's set.
                    var key = new UserReviewCardUserSetKey(upstream.UserID, upstream.UserSetKey);

                    // Any exception from the store, including one thrown mid-insert after some
                    // rows were written, is swallowed and reported as Error.
                    try
                    {
                        if (change.Operation == DataSyncOperation.Create)
                        {
                            // A card with the same ID already in this set makes the Create fail
                            // with Error, and nothing is written.
                            var existingCard = await dataStoreUserReviewCards.GetUserReviewCardEntityAsync(key, upstream.CardID);
                            if (existingCard != null)
                            {
                                return DataSyncOperation.Error;
                            }
                            else
                            {
                                //We want to find out if there's a matching card that's going to be
                                //obsoleted by this one (for backwards compat with legacy RC).
                                var cardsForSense = await dataStoreUserReviewCards.GetUserReviewCardEntitiesAsync(key, upstream.SenseID);
                                // The search runs before the insert, so the incoming card cannot
                                // match itself. Only the first card of the same type is taken: if
                                // the sense already holds cards of types A and B and the incoming
                                // card is type B, only that B card is deleted below.
                                var exactDuplicate = cardsForSense.Where(c => c.CardType == upstream.CardType).FirstOrDefault();

                                // The card row and its statistics row are both keyed by the
                                // upstream CardID. They are written before the old card is
                                // removed, so the set never lacks a card for this sense and type.
                                await dataStoreUserReviewCards.AddUserReviewCardEntityAsync(key, upstream.CardID, upstream.EntryID, upstream.SenseID, upstream.CardType, upstream.Expression, upstream.Definition, upstream.WhenCreated);
                                await dataStoreUserReviewCards.AddUserReviewCardStatisticsEntityAsync(key, upstream.CardID);

                                if (exactDuplicate != null)
                                {
                                    //Remove the card that we're going to obsolete.
                                    await dataStoreUserReviewCards.DeleteUserReviewCardEntitiesAsync(key, exactDuplicate.CardID, notifySyncSystem: false);
                                }

                                return DataSyncOperation.Create;
                            }
                        }
                        else if (change.Operation == DataSyncOperation.Delete)
                        {
                            // Deletes by card ID within the key, again without notifying the sync
                            // system, because the change came from upstream.
                            await dataStoreUserReviewCards.DeleteUserReviewCardEntitiesAsync(key, upstream.CardID, notifySyncSystem: false);
                            return DataSyncOperation.Delete;
                        }

                    }
                    catch
                    {
                        //We'll catch the failure and return the Error result below.
                    }

                    // Reached on any failure, and also for operations other than Create and Delete
                    // (for example Update), which this item never applies.
                    return DataSyncOperation.Error;
                }

                /// <summary>
                /// Select is deferred, so each payload is deserialized only while
                /// ImportUserReviewCardsAsync enumerates the sequence, and a bad payload throws
                /// inside that call.
                /// </summary>
                public override async Task ImportAsync(IEnumerable<DataSyncChange> changes)
                {
                    var deserialized = changes.Select(c => this.Deserialize<UserReviewCard>(c.Payload));
                    await dataStoreUserReviewCards.ImportUserReviewCardsAsync(deserialized);
                }

                /// <summary>
                /// Builds the ID from the user and card IDs, so user "u1" and card "c9" give
                /// "UserReviewCard_u1_c9". The cast throws if the item is not a UserReviewCard.
                /// </summary>
                public override string GetRecordID(object item)
                {
                    var t = (UserReviewCard)item;
                    return $"UserReviewCard_{t.UserID}_{t.CardID}";
                }

                /// <summary>
                /// Removes every stored review card for the user, delegating the whole job to the
                /// owning store.
                /// </summary>
                public override async Task DeleteAllRecordsAsync(string userID)
                {
                    await dataStoreUserReviewCards.DeleteAllUserReviewCardData(userID);
                }

                /// <summary>
                /// For Delete, Expression and Definition are cleared on the caller's own object
                /// before the base class sends it. A Delete notification must therefore carry a
                /// UserReviewCard, because the as-cast yields null for any other type and the
                /// property write then throws.
                /// </summary>
                public override async Task NotifyChangeAsync<T>(string userID, T item, DataSyncOperation operation)
                {
                    //Remove the personal info from the request.
                    if (operation == DataSyncOperation.Delete)
                    {
                        (item as UserReviewCard).Definition = null;
                        (item as UserReviewCard).Expression = null;
                    }

                    await base.NotifyChangeAsync(userID, item, operation);
                }

                /// <summary>
                /// Untyped deserialization hook; the framework receives a UserReviewCard boxed as
                /// object.
                /// </summary>
                public override object Deserialize(string serialized)
                {
                    return Deserialize<UserReviewCard>(serialized);
                }
            }
            #endregion

        }
        #endregion
        public partial class SatoriReaderDataStoreUserSettings
        {
            /// <summary>
            /// Owning store; it supplies the SQLite helpers and the sync item provider.
            /// </summary>
            private SatoriReaderDataStore datastore;
            /// <summary>
            /// The registrations must happen here, before any setter runs, because each setter
            /// calls GetSyncItem&lt;T&gt; for its type. Each sync item receives this instance so it
            /// can call back into these methods.
            /// </summary>
            public SatoriReaderDataStoreUserSettings(SatoriReaderDataStore datastore)
            {
                this.datastore = datastore;
                this.datastore.syncItemProvider.RegisterSyncItem<UserPreference>(new UserPreferenceSyncItem(this));
                this.datastore.syncItemProvider.RegisterSyncItem<UserCustomKnownKanji>(new UserCustomKnownKanjiSyncItem(this));
                this.datastore.syncItemProvider.RegisterSyncItem<UserFavoriteSeries>(new UserFavoriteSeriesSyncItem(this));
                this.datastore.syncItemProvider.RegisterSyncItem<UserArticleInstanceBookmark>(new UserArticleInstanceBookmarkSyncItem(this));


            }

            /// <summary>
            /// Each DeleteAll method removes every row of one entity type for the user. None of
            /// them notifies the sync system or wraps exceptions.
            /// </summary>
            public async Task DeleteAllUserPreferenceData(string userID)
            {
                await datastore.DeleteAllAsync<UserPreferenceEntity>(i => i.UserID == userID);
            }
            public async Task DeleteAllUserCustomKnownKanjiData(string userID)
            {
                await datastore.DeleteAllAsync<UserCustomKnownKanjiEntity>(i => i.UserID == userID);
            }
            public async Task DeleteAllUserFavoriteSeriesData(string userID)
            {
                await datastore.DeleteAllAsync<UserFavoriteSeriesEntity>(i => i.UserID == userID);
            }
            public async Task DeleteAllUserArticleInstanceBookmarkData(string userID)
            {
                await datastore.DeleteAllAsync<UserArticleInstanceBookmarkEntity>(i => i.UserID == userID);
            }
            /// <summary>
            /// Returns defaultValue only when no row exists; a row whose PreferenceValue is null
            /// returns null.
            /// </summary>
            public async Task<String> GetUserPreferenceAsync(string userID, string name, string defaultValue)
            {
                try
                {
                    var entity = await GetUserPreferenceEntityAsync(userID, name);
                    return entity != null ? entity.PreferenceValue : defaultValue;
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while getting user preferences.", ex);
                }
            }

            /// <summary>
            /// ToDictionary throws if two rows for the user share a PreferenceName, and the wrapper
            /// turns that into a UserFriendlyException. The imports prune duplicates to keep names
            /// unique per user.
            /// </summary>
            public async Task<Dictionary<string, string>> GetUserPreferencesAsync(string userID)
            {
                try
                {
                    var all = await datastore.GetAllAsync<UserPreferenceEntity>(p => p.UserID == userID);
                    return all.ToDictionary(p => p.PreferenceName, p => p.PreferenceValue);
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while getting user preferences.", ex);
                }
            }

            /// <summary>
            /// The default overload always sends the change to the sync system.
            /// </summary>
            public async Task SetUserPreferenceAsync(string userID, string name, string value)
            {
                await SetUserPreferenceAsync(userID, name, value, false);
            }

            /// <summary>
            /// Writes locally, then, unless isLocalOnly is set, notifies with Update even when the
            /// preference row was just created.
            /// </summary>
            public async Task SetUserPreferenceAsync(string userID, string name, string value, bool isLocalOnly)
            {
                try
                {
                    var entity = await SetUserPreferenceEntityAsync(userID, name, value);
                    if (!isLocalOnly)
                    {
                        await datastore.syncItemProvider.GetSyncItem<UserPreference>().NotifyChangeAsync(userID, entity.ToUserPreference(), DataSyncOperation.Update);
                    }
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while setting user preferences.", ex);
                }
            }

            /// <summary>
            /// Upsert: reuses the existing row for this user and name when one is found, overwrites
            /// its three fields, and saves it with InsertOrReplaceAsync. It returns the saved
            /// entity so the caller can build the notification from it.
            /// </summary>
            private async Task<UserPreferenceEntity> SetUserPreferenceEntityAsync(string userID, string name, string value)
            {
                var entity = await GetUserPreferenceEntityAsync(userID, name);
                if (entity == null)
                {
                    entity = new UserPreferenceEntity();
                }
                entity.UserID = userID;
                entity.PreferenceName = name;
                entity.PreferenceValue = value;
                await datastore.InsertOrReplaceAsync(entity);
                return entity;

            }

            /// <summary>
            /// Returns the first row matching both user and name, or null when there is none.
            /// </summary>
            private async Task<UserPreferenceEntity> GetUserPreferenceEntityAsync(string userID, string name)
            {
                return await datastore.GetFirstOrDefaultAsync<UserPreferenceEntity>(p => p.UserID == userID && p.PreferenceName == name);
            }

            public async Task ImportUserPreferencesAsync(IEnumerable<UserPreference> preferences)
            {
                //Had to add for wierdness when a RequiresSignin record was imported that's already there.
                //In general, this could fail anyway, since we'd need to figure out whether the
                //server record will be inserted first, or if it will be updated.
                var entities = preferences.Select(i => new UserPreferenceEntity { UserID = i.UserID, PreferenceName = i.PreferenceName, PreferenceValue = i.PreferenceValue });
                // The entities are built lazily by Select, so the conversion from UserPreference
                // happens while InsertAllAsync enumerates them.
                await datastore.InsertAllAsync(entities, true);
                // Pruning groups rows by UserID and PreferenceName. For example, an imported
                // ("u1", "theme") row and an existing one with the same pair reduce to a single
                // row.
                await datastore.PruneLogicalDuplicatesAsync<UserPreferenceEntity, string>("UserPreference", new[] { nameof(UserPreferenceEntity.UserID), nameof(UserPreferenceEntity.PreferenceName) }, i => i.UserID + "_" + i.PreferenceName);
            }


            /// <summary>
            /// Reads the named-set preference, falling back to the default set name when the
            /// preference is absent. If Enum.TryParse fails, the enum's default value is used. Any
            /// set other than Custom comes from KanjiUtilities; Custom reads the stored string,
            /// which is null when the user has none.
            /// </summary>
            public async Task<string> GetKnownKanjiAsync(string userID)
            {
                var kanji = "";
                Enum.TryParse((await GetUserPreferenceAsync(userID, Meltetec.Common.Constants.Preferences.KNOWN_KANJI_SET_NAME_SETTING, Meltetec.Common.Constants.Defaults.KNOWN_KANJI_SET_NAME_SETTING.ToString()).ConfigureAwait(false)), out KanjiNamedSet knownKanjiSetName);
                if (knownKanjiSetName != KanjiNamedSet.Custom)
                {
                    kanji = KanjiUtilities.GetKanjiByNamedSet(knownKanjiSetName);
                }
                else
                {
                    kanji = await this.GetCustomKnownKanjiAsync(userID).ConfigureAwait(false);
                }
                return kanji;
            }
            /// <summary>
            /// Returns null, not an empty string, when the user has no custom kanji row.
            /// </summary>
            public async Task<string> GetCustomKnownKanjiAsync(string userID)
            {
                try
                {
                    var entity = await datastore.GetFirstOrDefaultAsync<UserCustomKnownKanjiEntity>(item => item.UserID == userID);
                    return entity == null ? null : entity.KnownKanji;
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while getting custom known kanji.", ex);
                }
            }
            /// <summary>
            /// Saves the row first and then notifies with Update, whether or not the row existed
            /// before.
            /// </summary>
            public async Task SetCustomKnownKanjiAsync(string userID, string known)
            {
                try
                {
                    var entity = await this.SetCustomKnownKanjiAsyncEntity(userID, known);
                    await datastore.syncItemProvider.GetSyncItem<UserCustomKnownKanji>().NotifyChangeAsync<UserCustomKnownKanji>(userID, entity.ToUserCustomKnownKanji(), DataSyncOperation.Update);
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while setting custom known kanji.", ex);
                }
            }
            /// <summary>
            /// Public, and it writes without notifying the sync system. It follows the same
            /// reuse-then-InsertOrReplaceAsync upsert as the preferences.
            /// </summary>
            public async Task<UserCustomKnownKanjiEntity> SetCustomKnownKanjiAsyncEntity(string userID, string known)
            {
                var entity = await datastore.GetFirstOrDefaultAsync<UserCustomKnownKanjiEntity>(i => i.UserID == userID);

                if (entity == null)
                {
                    entity = new UserCustomKnownKanjiEntity();
                }

                entity.UserID = userID;
                entity.KnownKanji = known;

                await datastore.InsertOrReplaceAsync(entity);
                return entity;
            }

            /// <summary>
            /// Each user has at most one custom kanji row, so the logical key for pruning is UserID
            /// alone.
            /// </summary>
            public async Task ImportCustomKnownKanjiAsync(IEnumerable<UserCustomKnownKanji> items)
            {
                var entities = items.Select(i => new UserCustomKnownKanjiEntity { UserID = i.UserID, KnownKanji = i.KnownKanji });
                await datastore.InsertAllAsync(entities, true);
                await datastore.PruneLogicalDuplicatesAsync<UserCustomKnownKanjiEntity, string>("UserCustomKnownKanji", new[] { nameof(UserCustomKnownKanjiEntity.UserID) }, i => i.UserID);
            }

            /// <summary>
            /// A null result from GetAllAsync becomes an empty list, so callers never receive null.
            /// </summary>
            public async Task<List<string>> GetFavoriteSeriesCodesAsync(string userID)
            {
                try
                {
                    var items = await datastore.GetAllAsync<UserFavoriteSeriesEntity>(item => item.UserID == userID);
                    if (items == null)
                    {
                        items = new List<UserFavoriteSeriesEntity>();
                    }

                    return items.Select(item => item.SeriesCode).ToList();
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while getting user favorite series.", ex);
                }
            }

            /// <summary>
            /// Sends a Create notification after the local add.
            /// </summary>
            public async Task AddFavoriteSeriesAsync(string userID, string seriesCode)
            {
                try
                {
                    var entity = await this.AddFavoriteSeriesEntityAsync(userID, seriesCode);
                    await datastore.syncItemProvider.GetSyncItem<UserFavoriteSeries>().NotifyChangeAsync(userID, entity.ToUserFavoriteSeries(), DataSyncOperation.Create);
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while adding a favorite series.", ex);
                }
            }

            /// <summary>
            /// The lookup by user and series code keeps a second row for the same pair from being
            /// written.
            /// </summary>
            private async Task<UserFavoriteSeriesEntity> AddFavoriteSeriesEntityAsync(string userID, string seriesCode)
            {
                var entity = await this.GetUserFavoriteSeriesEntityAsync(userID, seriesCode);
                // Adding a series that is already a favourite writes nothing, yet the caller still
                // sends a Create notification for it.
                if (entity == null)
                {

                    entity = new UserFavoriteSeriesEntity { UserID = userID, SeriesCode = seriesCode };
                    await datastore.InsertOrReplaceAsync(entity);

                }
                return entity;
            }

            /// <summary>
            /// Notifies with Delete only when a row was actually removed, so unfavoriting a series
            /// that is not a favorite does nothing.
            /// </summary>
            public async Task DeleteFavoriteSeriesAsync(string userID, string seriesCode)
            {
                try
                {
                    var deleted = await this.DeleteFavoriteSeriesEntityAsync(userID, seriesCode);
                    if (deleted != null)
                    {
                        await datastore.syncItemProvider.GetSyncItem<UserFavoriteSeries>().NotifyChangeAsync(userID, deleted.ToUserFavoriteSeries(), DataSyncOperation.Delete);
                    }
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while un-favoriting the series.", ex);
                }
            }
            /// <summary>
            /// Returns the removed entity so the caller can build the Delete notification, or null
            /// when nothing matched.
            /// </summary>
            private async Task<UserFavoriteSeriesEntity> DeleteFavoriteSeriesEntityAsync(string userID, string seriesCode)
            {
                var entity = await this.GetUserFavoriteSeriesEntityAsync(userID, seriesCode);
                if (entity != null)
                {
                    await datastore.DeleteAsync(entity);
                }
                return entity;
            }
            /// <summary>
            /// True when at least one row matches the user and series code.
            /// </summary>
            public async Task<bool> SeriesIsFavoritedAsync(string userID, string seriesCode)
            {
                try
                {
                    return await this.GetUserFavoriteSeriesEntityAsync(userID, seriesCode) != null;
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while checking if a series was favorited.", ex);
                }
            }

            /// <summary>
            /// Returns the first favorite row for this user and series code, or null when there is
            /// none.
            /// </summary>
            private async Task<UserFavoriteSeriesEntity> GetUserFavoriteSeriesEntityAsync(string userID, string seriesCode)
            {
                return await datastore.GetFirstOrDefaultAsync<UserFavoriteSeriesEntity>(item => item.UserID == userID && item.SeriesCode == seriesCode);
            }
        }
    }
}
