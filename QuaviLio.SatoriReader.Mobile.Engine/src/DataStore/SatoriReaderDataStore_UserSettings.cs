/*
 * Keeps a user's article bookmarks and favorite series in the local database and connects user
 * settings to the data-sync framework. The public bookmark methods call private or entity-level
 * helpers that read and write rows, and only the public add and delete paths then report the
 * change to the UserArticleInstanceBookmark sync item. The nested ReplicaSyncItem classes each
 * handle one record type: they deserialize a change payload, call an entity-level method, and
 * return the operation to report. Because those methods do not notify the sync provider
 * themselves, applying a remote change does not queue a new outgoing change. Bulk imports insert
 * every incoming row first and then prune rows that share the same key fields.
 */
using QuaviLio.DataSyncFramework;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities;
using QuaviLio.Meltetec.Common;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore
{
    // The SatoriReader data store class.
    public partial class SatoriReaderDataStore // UserSettings
    {
        // UserSettings item member class.
        public partial class SatoriReaderDataStoreUserSettings
        {
            /// <summary>
            /// Builds an entity for each incoming favorite, copying only UserID and SeriesCode. The
            /// inserts and the prune run one after the other, so rows with a repeated user and
            /// series can exist until the prune completes.
            /// </summary>
            public async Task ImportUserFavoriteSeriesAsync(IEnumerable<UserFavoriteSeries> favorites)
            {
                // Insert the new records.
                var entities = favorites.Select(i => new UserFavoriteSeriesEntity
                {
                    UserID = i.UserID,
                    SeriesCode = i.SeriesCode
                });
                // The Select is lazy, so the entities are created only as InsertAllAsync
                // enumerates them.
                await datastore.InsertAllAsync(entities, true);

                // Prune any logical duplicate records that may have been created.
                await datastore.PruneLogicalDuplicatesAsync<UserFavoriteSeriesEntity, string>("UserFavoriteSeries", new[] { "UserID", "SeriesCode" }, i => i.UserID + "_" + i.SeriesCode);
            }

            /// <summary>
            /// Loads every bookmark row for the user and converts each one to a model object. A
            /// null result from the store becomes an empty list, so callers never get null back.
            /// Any failure is rethrown as a UserFriendlyException, with the original exception kept
            /// as the inner exception.
            /// </summary>
            public async Task<List<UserArticleInstanceBookmark>> GetArticleInstanceBookmarksAsync(string userID)
            {
                try
                {
                    var entities = await datastore.GetAllAsync<UserArticleInstanceBookmarkEntity>(item =>
                        item.UserID == userID);

                    // Guards the Select below, which would throw on a null sequence.
                    if (entities == null) entities = new List<UserArticleInstanceBookmarkEntity>();

                    return entities.Select(entity => entity.ToUserArticleInstanceBookmark()).ToList();
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while getting article bookmarks.", ex);
                }
            }

            /// <summary>
            /// Convenience overload that stamps the bookmark with the current UTC time and hands
            /// off to the three-argument overload.
            /// </summary>
            public async Task AddArticleInstanceBookmarkAsync(string userID, string articleCode)
            {
                try
                {
                    await AddArticleInstanceBookmarkAsync(userID, articleCode, DateTimeOffset.UtcNow);
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while adding an article bookmark.", ex);
                }
            }

            /// <summary>
            /// Upserts the bookmark locally, then reports it to the sync provider as a Create. It
            /// reports Create even when a row already existed and only its time changed. The
            /// notification runs only after the store call returns without throwing, so a failed
            /// write sends nothing to sync.
            /// </summary>
            public async Task AddArticleInstanceBookmarkAsync(string userID, string articleCode, DateTimeOffset? whenBookmarked)
            {
                try
                {
                    // The returned entity is what gets converted into the sync payload, so the
                    // payload carries the stored values.
                    var entity = await AddArticleInstanceBookmarkEntityAsync(userID, articleCode, whenBookmarked);

                    // Add the changes to our sync provider
                    await datastore.syncItemProvider.GetSyncItem<UserArticleInstanceBookmark>().NotifyChangeAsync(
                        userID, entity.ToUserArticleInstanceBookmark(), DataSyncOperation.Create);
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while adding an article bookmark.", ex);
                }
            }

            /// <summary>
            /// Looks up an existing row by user and article. If none exists it creates one;
            /// otherwise it reuses the row. Either way the row is written with
            /// InsertOrReplaceAsync, so repeat calls for the same pair rewrite one row instead of
            /// adding another. A null whenBookmarked is stored as given. This method does not
            /// notify sync, which is why the bookmark sync item calls it when applying remote
            /// changes.
            /// </summary>
            public async Task<UserArticleInstanceBookmarkEntity> AddArticleInstanceBookmarkEntityAsync(string userID, string articleCode, DateTimeOffset? whenBookmarked)
            {
                var entity = await GetUserArticleInstanceBookmarkEntityAsync(userID, articleCode);

                if (entity == null)
                {
                    entity = new UserArticleInstanceBookmarkEntity(userID, articleCode, whenBookmarked);
                }
                else
                {
                    // Two nulls compare equal here. DateTimeOffset equality compares the instant,
                    // so 10:00+00:00 and 19:00+09:00 count as equal and the stored offset is kept.
                    if (entity.WhenBookmarked != whenBookmarked)
                    {
                        entity.WhenBookmarked = whenBookmarked;
                    }
                }

                await datastore.InsertOrReplaceAsync(entity);
                return entity;
            }

            /// <summary>
            /// Removes the user's bookmark for the article. A Delete change is reported only when a
            /// row was actually found and removed; deleting a bookmark that does not exist does
            /// nothing and does not throw.
            /// </summary>
            public async Task DeleteArticleInstanceBookmarkAsync(string userID, string articleCode)
            {
                try
                {
                    // A null result means nothing was deleted. The entity that comes back is the
                    // removed row, used to build the Delete payload.
                    var entity = await DeleteArticleInstanceBookmarkEntityAsync(userID, articleCode);
                    if (entity != null)
                    {
                        // Add the changes to our sync provider
                        await datastore.syncItemProvider.GetSyncItem<UserArticleInstanceBookmark>().NotifyChangeAsync(
                            userID, entity.ToUserArticleInstanceBookmark(), DataSyncOperation.Delete);
                    }
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while removing an article bookmark.", ex);
                }
            }

            /// <summary>
            /// Returns the deleted row, or null if there was none, so callers can tell whether
            /// anything changed without a second query.
            /// </summary>
            private async Task<UserArticleInstanceBookmarkEntity> DeleteArticleInstanceBookmarkEntityAsync(string userID, string articleCode)
            {
                var entity = await GetUserArticleInstanceBookmarkEntityAsync(userID, articleCode);
                if (entity != null)
                {
                    await datastore.DeleteAsync(entity);
                }

                return entity;
            }

            /// <summary>
            /// Reports true when at least one row matches the user and article, using the same
            /// lookup as the add and delete paths.
            /// </summary>
            public async Task<bool> ArticleInstanceIsBookmarkedAsync(string userID, string articleCode)
            {
                try
                {
                    var entity = await GetUserArticleInstanceBookmarkEntityAsync(userID, articleCode);

                    return entity != null;
                }
                catch (Exception ex)
                {
                    throw new UserFriendlyException("An error occurred while checking if article is bookmarked.", ex);
                }

            }

            /// <summary>
            /// Returns the first row that matches both UserID and ArticleCode, or null when none
            /// matches. The add, delete and existence checks all depend on this single lookup.
            /// </summary>
            private async Task<UserArticleInstanceBookmarkEntity> GetUserArticleInstanceBookmarkEntityAsync(string userID, string articleCode)
            {
                var entity = await datastore.GetFirstOrDefaultAsync<UserArticleInstanceBookmarkEntity>(item =>
                    item.UserID == userID && item.ArticleCode == articleCode);

                return entity;
            }

            /// <summary>
            /// Works like the favorite-series import, but also copies WhenBookmarked. The prune
            /// then keys rows on UserID and ArticleCode, joined with an underscore.
            /// </summary>
            public async Task ImportUserArticleInstanceBookmarksAsync(IEnumerable<UserArticleInstanceBookmark> bookmarks)
            {
                // Insert the new records.
                var entities = bookmarks.Select(i => new UserArticleInstanceBookmarkEntity
                {
                    UserID = i.UserID,
                    ArticleCode = i.ArticleCode,
                    WhenBookmarked = i.WhenBookmarked
                });
                await datastore.InsertAllAsync(entities, true);

                // Prune any logical duplicate records that may have been created.
                await datastore.PruneLogicalDuplicatesAsync<UserArticleInstanceBookmarkEntity, string>("UserArticleInstanceBookmark", new[] { "UserID", "ArticleCode" }, i => i.UserID + "_" + i.ArticleCode);
            }

            /// <summary>
            /// Synchronizer item for UserArticleInstanceBookmark data.
            /// </summary>
            private class UserArticleInstanceBookmarkSyncItem : ReplicaSyncItem
            {
                /// <summary>
                /// The owning settings object. All reads and writes go through its entity-level
                /// methods.
                /// </summary>
                private SatoriReaderDataStoreUserSettings dataStoreUserSettings;

                public UserArticleInstanceBookmarkSyncItem(SatoriReaderDataStoreUserSettings dataStoreUserSettings)
                {
                    this.dataStoreUserSettings = dataStoreUserSettings;
                }

                /// <summary>
                /// The same string is used as the prefix in GetRecordID.
                /// </summary>
                public override string Name => "UserArticleInstanceBookmark";

                public override async Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
                {
                    // Deserialization happens outside the try block, so a malformed payload throws
                    // to the caller instead of being reported as Error.
                    var item = (UserArticleInstanceBookmark)Deserialize(change.Payload);

                    try
                    {
                        // Create and Update are handled the same way, and both report Create, because
                        // storing a bookmark is an upsert either way.
                        if (change.Operation == DataSyncOperation.Create || change.Operation == DataSyncOperation.Update)
                        {
                            // The user comes from the change envelope, not from the deserialized
                            // item.
                            await dataStoreUserSettings.AddArticleInstanceBookmarkEntityAsync(change.UserID, item.ArticleCode, item.WhenBookmarked);

                            return DataSyncOperation.Create;
                        }
                        else if (change.Operation == DataSyncOperation.Delete)
                        {
                            // The returned entity is not checked, so Delete is reported even when
                            // no matching bookmark existed locally.
                            var entity = await dataStoreUserSettings.DeleteArticleInstanceBookmarkEntityAsync(change.UserID, item.ArticleCode);

                            return DataSyncOperation.Delete;
                        }
                    }
                    catch
                    {
                        return DataSyncOperation.Error;
                    }

                    // Reached for any operation other than Create, Update or Delete.
                    return DataSyncOperation.Error;
                }

                public override async Task ImportAsync(IEnumerable<DataSyncChange> changes)
                {
                    // The deserialization is lazy: each payload is parsed only when the import
                    // enumerates it, so a bad payload fails inside
                    // ImportUserArticleInstanceBookmarksAsync.
                    var bookmarks = changes.Select(c => (UserArticleInstanceBookmark)Deserialize(c.Payload));
                    await dataStoreUserSettings.ImportUserArticleInstanceBookmarksAsync(bookmarks);
                }

                public override string GetRecordID(object item)
                {
                    var bookmark = (UserArticleInstanceBookmark)item;
                    // For example, user "u1" and article "A7" give
                    // "UserArticleInstanceBookmark_u1_A7". There is one record per user and
                    // article pair, matching the key used for pruning.
                    return $"UserArticleInstanceBookmark_{bookmark.UserID}_{bookmark.ArticleCode}";
                }

                public override async Task DeleteAllRecordsAsync(string userID)
                {
                    // Removes every bookmark row for the user; it goes through
                    // DeleteAllUserArticleInstanceBookmarkData and sends no sync notifications.
                    await dataStoreUserSettings.DeleteAllUserArticleInstanceBookmarkData(userID);
                }

                public override object Deserialize(string serialized)
                {
                    return base.Deserialize<UserArticleInstanceBookmark>(serialized);
                }
            }

            /// <summary>
            /// Synchronizer item for UserCustomKnownKanji data.
            /// </summary>
            private class UserCustomKnownKanjiSyncItem : ReplicaSyncItem
            {
                private SatoriReaderDataStoreUserSettings dataStoreUserSettings;

                public UserCustomKnownKanjiSyncItem(SatoriReaderDataStoreUserSettings dataStoreUserSettings)
                {
                    this.dataStoreUserSettings = dataStoreUserSettings;
                }

                public override string Name => "UserCustomKnownKanji";

                /// <summary>
                /// Only Create and Update are handled. A Delete change, or any other operation,
                /// falls through and is reported as Error.
                /// </summary>
                public override async Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
                {
                    // As with bookmarks, a payload that cannot be deserialized throws here instead
                    // of returning Error.
                    var item = (UserCustomKnownKanji)Deserialize(change.Payload);

                    try
                    {
                        if (change.Operation == DataSyncOperation.Create || change.Operation == DataSyncOperation.Update)
                        {
                            // Passes the whole KnownKanji value from the payload for the user in
                            // the change envelope.
                            await dataStoreUserSettings.SetCustomKnownKanjiAsyncEntity(change.UserID, item.KnownKanji);

                            // Create and Update both report Update, because the kanji set for a user
                            // is overwritten rather than added to.
                            return DataSyncOperation.Update;
                        }
                    }
                    catch
                    {
                        return DataSyncOperation.Error;
                    }

                    return DataSyncOperation.Error;
                }

                public override async Task ImportAsync(IEnumerable<DataSyncChange> changes)
                {
                    // Each payload is deserialized lazily, as ImportCustomKnownKanjiAsync
                    // enumerates the sequence.
                    var knownKanjiList = changes.Select(c => (UserCustomKnownKanji)Deserialize(c.Payload));
                    await dataStoreUserSettings.ImportCustomKnownKanjiAsync(knownKanjiList);
                }

                public override string GetRecordID(object item)
                {
                    var knownKanji = (UserCustomKnownKanji)item;
                    // The ID has only the user in it, so a user has a single known-kanji record:
                    // user "u1" gives "UserCustomKnownKanji_u1".
                    return $"UserCustomKnownKanji_{knownKanji.UserID}";
                }

                public override async Task DeleteAllRecordsAsync(string userID)
                {
                    await dataStoreUserSettings.DeleteAllUserCustomKnownKanjiData(userID);
                }

                public override object Deserialize(string serialized)
                {
                    return base.Deserialize<UserCustomKnownKanji>(serialized);
                }
            }

            /// <summary>
            /// Synchronizer item for UserFavoriteSeries data.
            /// </summary>
            private class UserFavoriteSeriesSyncItem : ReplicaSyncItem
            {
                /// <summary>
                /// The owning settings object, whose favorite-series entity methods perform the
                /// writes.
                /// </summary>
                private SatoriReaderDataStoreUserSettings dataStoreUserSettings;

                public UserFavoriteSeriesSyncItem(SatoriReaderDataStoreUserSettings dataStoreUserSettings)
                {
                    this.dataStoreUserSettings = dataStoreUserSettings;
                }

                public override string Name => "UserFavoriteSeries";

                public override async Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
                {
                    // Deserialized before the try block, so malformed input propagates as an
                    // exception.
                    var item = (UserFavoriteSeries)Deserialize(change.Payload);

                    try
                    {
                        // Create and Update both store the favourite and report Create.
                        if (change.Operation == DataSyncOperation.Create || change.Operation == DataSyncOperation.Update)
                        {
                            await dataStoreUserSettings.AddFavoriteSeriesEntityAsync(change.UserID, item.SeriesCode);

                            return DataSyncOperation.Create;
                        }
                        else if (change.Operation == DataSyncOperation.Delete)
                        {
                            // Delete is reported once this call returns without throwing.
                            await dataStoreUserSettings.DeleteFavoriteSeriesEntityAsync(change.UserID, item.SeriesCode);

                            return DataSyncOperation.Delete;
                        }
                    }
                    catch
                    {
                        return DataSyncOperation.Error;
                    }

                    // Operations other than Create, Update and Delete are reported as Error.
                    return DataSyncOperation.Error;
                }

                public override async Task ImportAsync(IEnumerable<DataSyncChange> changes)
                {
                    // Lazily deserializes each payload and hands the sequence to the same import
                    // used by the settings class, which inserts and then prunes.
                    var favorites = changes.Select(c => (UserFavoriteSeries)Deserialize(c.Payload));
                    await dataStoreUserSettings.ImportUserFavoriteSeriesAsync(favorites);
                }

                public override string GetRecordID(object item)
                {
                    var favorite = (UserFavoriteSeries)item;
                    // For example, user "u1" and series "S3" give "UserFavoriteSeries_u1_S3", one
                    // record per favorite.
                    return $"UserFavoriteSeries_{favorite.UserID}_{favorite.SeriesCode}";
                }

                public override async Task DeleteAllRecordsAsync(string userID)
                {
                    await dataStoreUserSettings.DeleteAllUserFavoriteSeriesData(userID);
                }

                public override object Deserialize(string serialized)
                {
                    return base.Deserialize<UserFavoriteSeries>(serialized);
                }
            }

            /// <summary>
            /// Synchronizer item for UserPreference data.
            /// </summary>
            private class UserPreferenceSyncItem : ReplicaSyncItem
            {
                private SatoriReaderDataStoreUserSettings dataStoreUserSettings;

                public UserPreferenceSyncItem(SatoriReaderDataStoreUserSettings dataStoreUserSettings)
                {
                    this.dataStoreUserSettings = dataStoreUserSettings;
                }

                public override string Name => "UserPreference";

                /// <summary>
                /// Handles only Create and Update, both written through
                /// SetUserPreferenceEntityAsync and reported as Update. A Delete change is reported
                /// as Error.
                /// </summary>
                public override async Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
                {
                    var item = (UserPreference)Deserialize(change.Payload);

                    try
                    {
                        if (change.Operation == DataSyncOperation.Create || change.Operation == DataSyncOperation.Update)
                        {
                            // Stores the value under the preference name for the user in the
                            // change envelope, so a later change with the same name writes to the
                            // same preference.
                            await dataStoreUserSettings.SetUserPreferenceEntityAsync(change.UserID, item.PreferenceName, item.PreferenceValue);

                            return DataSyncOperation.Update;
                        }
                    }
                    catch
                    {
                        return DataSyncOperation.Error;
                    }

                    return DataSyncOperation.Error;
                }

                public override async Task ImportAsync(IEnumerable<DataSyncChange> changes)
                {
                    // Deserialized lazily as ImportUserPreferencesAsync enumerates the changes.
                    var preferences = changes.Select(c => (UserPreference)Deserialize(c.Payload));
                    await dataStoreUserSettings.ImportUserPreferencesAsync(preferences);
                }

                public override string GetRecordID(object item)
                {
                    var preference = (UserPreference)item;
                    // The key is the user plus the preference name: user "u1" and preference
                    // "FontSize" give "UserPreference_u1_FontSize", so each named preference is
                    // its own record.
                    return $"UserPreference_{preference.UserID}_{preference.PreferenceName}";
                }

                public override async Task DeleteAllRecordsAsync(string userID)
                {
                    // Clears all preference rows for the user through DeleteAllUserPreferenceData,
                    // without notifying the sync provider.
                    await dataStoreUserSettings.DeleteAllUserPreferenceData(userID);
                }

                public override object Deserialize(string serialized)
                {
                    return base.Deserialize<UserPreference>(serialized);
                }
            }
        }

    }
}
