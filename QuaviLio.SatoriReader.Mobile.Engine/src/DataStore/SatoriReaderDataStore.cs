/*
 * Provides the app's local SQLite storage: a key/value store, a utility that prunes duplicated
 * rows, and nested helper objects for article sentences, device preferences, promotions and user
 * activity history. Each helper keeps a reference to the outer store and does all its reads and
 * writes through the outer store's SQLiteDataStore methods. Callers obtain an instance only
 * through CreateAsync, which builds the helpers, renames legacy tables, creates any missing tables
 * and fills the device-preference cache, in that order. The user-history helper registers its sync
 * items with the shared sync item provider when it is constructed, and it reports local
 * activity-score increments back through that provider.
 */
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities;
using QuaviLio.DataSyncFramework;
using QuaviLio.Meltetec.Common;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore
{
    public partial class SatoriReaderDataStore : SQLiteDataStore, IKeyValueDataStore
    {
        private System.Random random = new Random();
        /// <summary>
        /// The constructor assigns this before building the helper objects, because the UserHistory
        /// constructor reads it to register sync items.
        /// </summary>
        private ISyncItemProvider syncItemProvider;
        private static readonly string COMPONENT_NAME = "SatoriReaderDataStore";
        private ILogger logger;

        public SatoriReaderDataStoreArticleData ArticleData { get; private set; }
        public SatoriReaderDataStoreUserSettings UserSettings { get; private set; }
        public SatoriReaderDataStoreUserHistory UserHistory { get; private set; }
        public SatoriReaderDataStoreUserReviewCards UserReviewCards { get; private set; }
        public SatoriReaderDataStoreDeviceSettings DeviceSettings { get; private set; }
        public SatoriReaderDataStorePromotions Promotions { get; private set; }

        /// <summary>
        /// The constructor is private so that every instance is created by CreateAsync, which
        /// finishes the table setup before the store is returned; the database file is dbPath
        /// joined with fileName.
        /// </summary>
        private SatoriReaderDataStore(string dbPath, string fileName, ISyncItemProvider syncItemProvider, ILogger logger) : base(System.IO.Path.Combine(dbPath, fileName))
        {
            // This assignment must come before UserHistory is constructed below, which registers
            // sync items through syncItemProvider.
            this.syncItemProvider = syncItemProvider;
            this.logger = logger;
            ArticleData = new SatoriReaderDataStoreArticleData(this);
            UserSettings = new SatoriReaderDataStoreUserSettings(this);
            UserHistory = new SatoriReaderDataStoreUserHistory(this);
            UserReviewCards = new SatoriReaderDataStoreUserReviewCards(this, logger);
            DeviceSettings = new SatoriReaderDataStoreDeviceSettings(this);
            Promotions = new SatoriReaderDataStorePromotions(this);
        }

        /// <summary>
        /// The steps run in this order for a reason. The legacy tables are renamed first, so their
        /// data already sits under the current names before the tables are created. The
        /// device-preference cache is refreshed last, because its query needs the
        /// DevicePreferenceEntity table to exist.
        /// </summary>
        public static async Task<SatoriReaderDataStore> CreateAsync(string dbPath, string fileName, ISyncItemProvider syncItemProvider, ILogger logger)
        {
            var datastore = new SatoriReaderDataStore(dbPath, fileName, syncItemProvider, logger);
            await datastore.RenameTablesIfNecessaryAsync();
            await datastore.InitializeTablesAsync();
            await datastore.DeviceSettings.RefreshCachedDevicePreferences();

            return datastore;
        }

        /// <summary>
        /// The bedrock of the datastore's data cleanup efforts are the synchronization
        /// handlers, which can prevent any logical duplicates from being inserted from
        /// sync packages. However, there are a few different scenarios where duplicate
        /// logical objects can be created in the data.
        ///
        /// This method can be called to clean up after such a scenario in order to allow
        /// the system function normally.
        /// </summary>
        /// <typeparam name="T">The type in the datastore that has the duplicated data.</typeparam>
        /// <typeparam name="TKey">The type of the key that unique identifies a logical instance of the object.</typeparam>
        /// <param name="tableName">The table associated with type <typeparamref name="T"/></param>
        /// <param name="keyColumnNames">The column names associated with the key of type <typeparamref name="TKey"/></param>
        /// <param name="groupBy">The function that is used to create the <typeparamref name="TKey"/> from a <typeparamref name="T"/></param>
        public async Task PruneLogicalDuplicatesAsync<T, TKey>(string tableName, string[] keyColumnNames, Func<T, TKey> groupBy)
            where T : SQLiteEntity, new()
        {
            // Used only for the log message at the end, so nothing is logged when no duplicates
            // exist.
            int numberPruned = 0;
            // query to find all ambiguous entries
            var ambiguousEntryQueryColumns = new List<string>(keyColumnNames);
            // ID is put first in the column list because each fetched row needs its primary key
            // for DeleteAsync to remove that exact row.
            ambiguousEntryQueryColumns.Insert(0, "ID");
            var ambiguousEntryQueryColumnFilterList = string.Join(", ", ambiguousEntryQueryColumns.Select((i) =>
            {
                return "t." + i;
            }));
            var ambiguousEntryQueryGroupBy = string.Join(", ", keyColumnNames);
            var ambiguousEntryQueryJoinOn = string.Join(" AND ", keyColumnNames.Select((i) =>
            {
                return "t." + i + " = dup." + i;
            }));
            // For keyColumnNames {"A","B"} on table X this builds: SELECT t.ID, t.A, t.B FROM
            // (SELECT A, B FROM X GROUP BY A, B HAVING count(*) > 1) dup JOIN X t ON t.A = dup.A
            // AND t.B = dup.B ORDER BY t.ID; only the ID and key columns are selected, so the
            // other properties of the returned T objects keep their default values.
            var ambiguousEntryQuery = $"SELECT {ambiguousEntryQueryColumnFilterList} FROM (SELECT {ambiguousEntryQueryGroupBy} FROM {tableName} GROUP BY {ambiguousEntryQueryGroupBy} HAVING count(*) > 1) dup JOIN {tableName} t ON {ambiguousEntryQueryJoinOn} ORDER BY t.ID;";

            var ambiguousDataResults = await GetAllFromQueryAsync<T>(ambiguousEntryQuery);
            // The groupBy function only regroups rows that the SQL query has already found
            // duplicated, so it decides which of those rows count as one logical object. LINQ
            // GroupBy keeps the ID order from ORDER BY within each group.
            var ambiguousDataGroupByWord = ambiguousDataResults.GroupBy(groupBy);

            foreach (var ambigWordGrouping in ambiguousDataGroupByWord)
            {
                // Because rows are ordered by ID, the row with the highest ID survives. For
                // example, if IDs 3, 7 and 9 share a key, 3 and 7 are deleted and 9 is kept.
                var ambiguousDataToPrune = ambigWordGrouping.Take(ambigWordGrouping.Count() - 1); // keep the last element, prune all duplicates
                foreach (var ambiguousRow in ambiguousDataToPrune)
                {
                    // Rows are deleted one at a time, so if one delete fails, the earlier deletes
                    // have already been applied.
                    await DeleteAsync(ambiguousRow);
                    numberPruned++;
                }
            }

            if (numberPruned > 0)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Pruned {0} duplicate rows from {1}.", numberPruned, tableName);
            }
        }

        /// <summary>
        /// Returns null when no row has this key.
        /// </summary>
        public async Task<String> GetValueAsync(string key)
        {
            var entity = await GetFirstOrDefaultAsync<KeyValueData>(i => i.Key == key);
            return entity == null ? null : entity.Value;
        }

        /// <summary>
        /// Works as an upsert. An existing row is reused so it keeps its primary key and
        /// InsertOrReplaceAsync overwrites it; otherwise a new row is added.
        /// </summary>
        public async Task SetValueAsync(string key, string value)
        {
            var entity = await GetFirstOrDefaultAsync<KeyValueData>(i => i.Key == key);
            if (entity == null)
            {
                entity = new KeyValueData()
                {
                    Key = key,
                    Value = value
                };
            }
            else
            {
                entity.Value = value;
            }
            await InsertOrReplaceAsync(entity);
        }

        /// <summary>
        /// Creates one table per entity type. CreateTableAsync is called on every startup, so it
        /// also covers tables that already exist.
        /// </summary>
        private async Task InitializeTablesAsync()
        {
            await CreateTableAsync<ArticleSentenceEntity>();
            await CreateTableAsync<DevicePreferenceEntity>();
            await CreateTableAsync<KeyValueData>();
            await CreateTableAsync<UserPreferenceEntity>();
            await CreateTableAsync<UserCustomKnownKanjiEntity>();
            await CreateTableAsync<UserFavoriteSeriesEntity>();
            await CreateTableAsync<UserArticleInstanceBookmarkEntity>();
            await CreateTableAsync<UserActivityScoreEntity>();
            await CreateTableAsync<UserArticleStatusEntity>();
            await CreateTableAsync<UserArticleViewEntity>();
            await CreateTableAsync<UserReviewCardEntity>();
            await CreateTableAsync<UserReviewCardContextEntity>();
            await CreateTableAsync<UserReviewCardStatisticsEntity>();
            await CreateTableAsync<PromotionEntity>();
        }

        /// <summary>
        /// Each call moves a table from its old entity-class name to its current name. The store
        /// runs these calls before InitializeTablesAsync, so CreateTableAsync sees data that
        /// already sits under the current names.
        /// </summary>
        private async Task RenameTablesIfNecessaryAsync()
        {
            await RenameTableAsync("UserArticleViewEntity", "UserArticleView", false);
            await RenameTableAsync("UserReviewCardEntity", "UserReviewCard", false);
            await RenameTableAsync("UserReviewCardStatisticsEntity", "UserReviewCardStatistics", false);
            await RenameTableAsync("UserReviewCardContextEntity", "UserReviewCardContext", false);
        }

        public class SatoriReaderDataStoreArticleData
        {
            private SatoriReaderDataStore datastore;

            public SatoriReaderDataStoreArticleData(SatoriReaderDataStore datastore)
            {
                this.datastore = datastore;
            }

            /// <summary>
            /// When checksum is null it is not used as a filter, and any stored version of the
            /// sentence matches.
            /// </summary>
            public async Task<ArticleSentence> GetArticleSentenceAsync(string articleCode, string sentenceID, string checksum = null)
            {
                return (await GetArticleSentenceEntityAsync(articleCode, sentenceID, checksum))?.ToArticleSentence();
            }

            public async Task<List<ArticleSentence>> GetAllArticleSentencesAsync(bool includeExpressions = false)
            {
                // Loads full entities, including every column.
                if (includeExpressions)
                {
                    var articleSentences = (await datastore.GetAllAsync<ArticleSentenceEntity>()).Select((i) => i.ToArticleSentence());
                    return articleSentences.ToList();
                }

                // Reads only the ID, code, sentence ID and checksum columns from the
                // ArticleSentence table. The remaining properties of each entity, such as the
                // expressions, stay at their defaults, which avoids loading the larger data.
                var articleSentencesNoExpressions = (await datastore.GetAllFromQueryAsync<ArticleSentenceEntity>("select ID, ArticleCode, SentenceID, ArticleChecksum from ArticleSentence;")).Select((i) => i.ToArticleSentence());
                return articleSentencesNoExpressions.ToList();
            }

            public async Task AddOrReplaceArticleSentenceAsync(ArticleSentence sentence)
            {
                // The lookup ignores the checksum, so saving a sentence with a new checksum
                // replaces the stored row for the same article and sentence rather than adding
                // another one.
                var existingArticleSentenceEntity = await GetArticleSentenceEntityAsync(sentence.ArticleCode, sentence.SentenceID, null);
                var entity = ArticleSentenceEntity.FromArticleSentence(sentence);
                // Copies the existing row's ID, or null when none exists, so InsertOrReplaceAsync
                // overwrites the matching row instead of inserting a duplicate.
                entity.ID = existingArticleSentenceEntity?.ID;

                await datastore.InsertOrReplaceAsync<ArticleSentenceEntity>(entity);
            }

            public async Task DeleteArticleSentenceAsync(ArticleSentence sentence)
            {
                // Deletes whichever version is stored, whatever its checksum; does nothing when no
                // row matches.
                var entity = await GetArticleSentenceEntityAsync(sentence.ArticleCode, sentence.SentenceID, null);
                if (entity != null)
                {
                    await datastore.DeleteAsync(entity);
                }
            }

            private async Task<ArticleSentenceEntity> GetArticleSentenceEntityAsync(string articleCode, string sentenceID, string checksum)
            {
                ArticleSentenceEntity entity = null;
                if (checksum == null)
                {
                    // GetFirstOrDefaultAsync returns only one row even if several match.
                    entity = await datastore.GetFirstOrDefaultAsync<ArticleSentenceEntity>(i => i.ArticleCode == articleCode && i.SentenceID == sentenceID);
                }
                else
                {
                    entity = await datastore.GetFirstOrDefaultAsync<ArticleSentenceEntity>(i => i.ArticleCode == articleCode && i.SentenceID == sentenceID && i.ArticleChecksum == checksum);
                }

                return entity;
            }
        }

        public class SatoriReaderDataStoreDeviceSettings
        {
            private SatoriReaderDataStore datastore;

            /// <summary>
            /// Null until RefreshCachedDevicePreferences runs, which CreateAsync does before
            /// returning the store. After that it is replaced with a new dictionary on each
            /// refresh.
            /// </summary>
            public Dictionary<string, string> CachedDevicePreferences { get; private set; }

            public SatoriReaderDataStoreDeviceSettings(SatoriReaderDataStore datastore)
            {
                this.datastore = datastore;
            }

            public async Task DeleteAllDeviceSettingsData()
            {
                // The always-true predicate removes every row. CachedDevicePreferences keeps its
                // old contents until the next refresh.
                await datastore.DeleteAllAsync<DevicePreferenceEntity>(i => true);
            }

            public async Task RefreshCachedDevicePreferences()
            {
                CachedDevicePreferences = await GetDevicePreferencesAsync();
            }

            /// <summary>
            /// Reads the database directly rather than the cache, and returns defaultValue when no
            /// row exists. Any failure is rethrown as a UserFriendlyException that wraps the
            /// original error.
            /// </summary>
            public async Task<string> GetDevicePreferenceAsync(string name, string defaultValue)
            {
                try
                {
                    var entity = await GetDevicePreferenceEntityAsync(name);
                    return entity != null ? entity.PreferenceValue : defaultValue;
                }
                catch (Exception e)
                {
                    throw new UserFriendlyException("An error occurred while getting device preferences.", e);
                }
            }

            public async Task<Dictionary<string, string>> GetDevicePreferencesAsync()
            {
                try
                {
                    // Rows with a null name are skipped because dictionary keys cannot be null.
                    // ToDictionary throws if two rows share a name, and that error is wrapped
                    // below.
                    var preferences = (await datastore.GetAllAsync<DevicePreferenceEntity>()).Where((i) => i.PreferenceName != null).ToDictionary((p) => p.PreferenceName, (p) => p.PreferenceValue);
                    return preferences;
                }
                catch (Exception e)
                {
                    throw new UserFriendlyException("An error occurred while getting device preferences.", e);
                }
            }

            public async Task SetDevicePreferenceAsync(string name, string value)
            {
                try
                {
                    await SetDevicePreferenceEntityAsync(name, value);
                    // Refreshing after the write keeps CachedDevicePreferences in step with the
                    // table. If the refresh fails, the write has already been stored.
                    await RefreshCachedDevicePreferences();
                }
                catch (Exception e)
                {
                    throw new UserFriendlyException("An error occurred while setting user preferences.", e);
                }
            }

            /// <summary>
            /// Reuses the existing row when there is one, so its primary key is kept and the
            /// replace updates that row in place.
            /// </summary>
            private async Task<DevicePreferenceEntity> SetDevicePreferenceEntityAsync(string name, string value)
            {
                var entity = await GetDevicePreferenceEntityAsync(name);
                if (entity == null)
                {
                    entity = new DevicePreferenceEntity();
                }
                entity.PreferenceName = name;
                entity.PreferenceValue = value;

                await datastore.InsertOrReplaceAsync(entity);
                return entity;
            }

            private async Task<DevicePreferenceEntity> GetDevicePreferenceEntityAsync(string name)
            {
                return await datastore.GetFirstOrDefaultAsync<DevicePreferenceEntity>(p => p.PreferenceName == name);
            }
        }

        public class SatoriReaderDataStorePromotions
        {
            private SatoriReaderDataStore datastore;

            public SatoriReaderDataStorePromotions(SatoriReaderDataStore datastore)
            {
                this.datastore = datastore;
            }

            public async Task<List<Promotion>> GetPromotionsAsync()
            {
                var entities = await GetPromotionEntitiesAsync();
                var promotions = entities.Select(p => p.ToPromotion());
                return promotions.ToList();
            }

            /// <summary>
            /// Returns null when no promotion has this code.
            /// </summary>
            public async Task<Promotion> GetPromotion(string code)
            {
                var entity = await GetPromotionEntityAsync(code);
                if (entity != null)
                {
                    return entity.ToPromotion();
                }

                return null;
            }

            /// <summary>
            /// Entities are matched by Code. Copying the stored ID onto the new entity turns the
            /// insert-or-replace into an update, so each code keeps a single row.
            /// </summary>
            public async Task AddOrUpdatePromotionAsync(Promotion promotion)
            {
                var entity = await GetPromotionEntityAsync(promotion.Code);
                var newEntity = PromotionEntity.FromPromotion(promotion);
                if (entity != null)
                {
                    newEntity.ID = entity.ID;
                }
                await datastore.InsertOrReplaceAsync(newEntity);
            }

            /// <summary>
            /// Does nothing when the code is not stored.
            /// </summary>
            public async Task DeletePromotionAsync(string code)
            {
                var entity = await GetPromotionEntityAsync(code);
                if (entity != null)
                {
                    await datastore.DeleteAsync(entity);
                }
            }

            private async Task<PromotionEntity> GetPromotionEntityAsync(string code)
            {
                return await datastore.GetFirstOrDefaultAsync<PromotionEntity>(p => p.Code == code);
            }

            private async Task<IEnumerable<PromotionEntity>> GetPromotionEntitiesAsync()
            {
                return await datastore.GetAllAsync<PromotionEntity>();
            }
        }

        public partial class SatoriReaderDataStoreUserHistory
        {
            private SatoriReaderDataStore datastore;

            public SatoriReaderDataStoreUserHistory(SatoriReaderDataStore datastore)
            {
                this.datastore = datastore;

                // Registration happens in the constructor, so each UserHistory instance hands
                // itself to four new sync items on the shared provider.
                this.datastore.syncItemProvider.RegisterSyncItem<UserActivityScore>(new UserActivityScoreSyncItem(this));
                this.datastore.syncItemProvider.RegisterSyncItem<UserActivityScoreIncrement>(new UserActivityScoreIncrementSyncItem(this));
                this.datastore.syncItemProvider.RegisterSyncItem<UserArticleStatus>(new UserArticleStatusSyncItem(this));
                this.datastore.syncItemProvider.RegisterSyncItem<UserArticleView>(new UserArticleViewSyncItem(this));
            }

            public async Task DeleteAllUserActivityScoreData(string userID)
            {
                await datastore.DeleteAllAsync<UserActivityScoreEntity>(i => i.UserID == userID);
            }

            public async Task DeleteAllUserArticleStatusData(string userID)
            {
                await datastore.DeleteAllAsync<UserArticleStatusEntity>(i => i.UserID == userID);
            }

            public async Task DeleteAllUserArticleViewData(string userID)
            {
                await datastore.DeleteAllAsync<UserArticleViewEntity>(i => i.UserID == userID);
            }

            /// <summary>
            /// Uses DateTime.Today, which is the device's local date at midnight.
            /// </summary>
            public async Task IncrementUserActivityScoreAsync(string userID, double amount)
            {
                await IncrementUserActivityScoreAsync(userID, DateTime.Today, amount);
            }

            /// <summary>
            /// The local score is updated first. The sync item is then told about the increment
            /// alone, not the new total, as a Create operation. If the local write throws, no
            /// notification is sent, and any failure is rethrown as a UserFriendlyException.
            /// </summary>
            public async Task IncrementUserActivityScoreAsync(string userID, DateTime activityWhenLocal, double amount)
            {
                try
                {
                    await IncrementUserActivityScoreInternalAsync(userID, activityWhenLocal, amount);
                    var syncItem = datastore.syncItemProvider.GetSyncItem<UserActivityScoreIncrement>();
                    var model = new UserActivityScoreIncrement()
                    {
                        UserID = userID,
                        ActivityWhenLocal = activityWhenLocal,
                        Amount = amount
                    };
                    await syncItem.NotifyChangeAsync(userID, model, DataSyncOperation.Create);
                }
                catch (Exception e)
                {
                    throw new UserFriendlyException("An error occurred while adding a new activity score.", e);
                }
            }

            /// <summary>
            /// Read-modify-write: loads the day's row, or a new zero-score entity, adds amount and
            /// saves. For example, 2.5 then 1.0 on the same day leave a score of 3.5.
            /// </summary>
            private async Task IncrementUserActivityScoreInternalAsync(string userID, DateTime activityWhenLocal, double amount)
            {
                UserActivityScoreEntity entity = await GetUserActivityScoreEntityAsync(userID, activityWhenLocal);
                entity.Score += amount;
                await datastore.InsertOrReplaceAsync(entity);
            }

            /// <summary>
            /// Unlike the increment, this overwrites the day's score with the given value and sends
            /// no sync notification.
            /// </summary>
            private async Task SetUserActivityScoreEntityAsync(string userID, DateTime activityWhenLocal, double score)
            {
                UserActivityScoreEntity entity = await GetUserActivityScoreEntityAsync(userID, activityWhenLocal);
                entity.Score = score;
                await datastore.InsertOrReplaceAsync(entity);
            }

            private async Task<UserActivityScoreEntity> GetUserActivityScoreEntityAsync(string userID, DateTime activityWhenLocal)
            {
                // Truncating to the date puts all activity on one local day into a single row, so
                // 09:15 and 21:40 on the same day hit the same entity.
                activityWhenLocal = activityWhenLocal.Date;

                var entity = await datastore.GetFirstOrDefaultAsync<UserActivityScoreEntity>(item
                    => item.UserID == userID
                    && item.ActivityWhenLocal == activityWhenLocal);
                // The new entity is not saved here; the caller saves it after setting the score.
                if (entity == null)
                {
                    entity = new UserActivityScoreEntity()
                    {
                        UserID = userID,
                        ActivityWhenLocal = activityWhenLocal,
                        Score = 0.0
                    };
                }

                return entity;
            }

            /// <summary>
            /// Converts both UTC bounds to local calendar dates and includes both ends. A range
            /// from a morning to an evening of the same local day returns that single day's row.
            /// Errors are wrapped in UserFriendlyException.
            /// </summary>
            public async Task<List<UserActivityScore>> GetUserActivityScoresByDateAsync(string userID, DateTimeOffset dateRangeStartUtc, DateTimeOffset dateRangeEndUtc)
            {
                DateTime localDateRangeStart;
                DateTime localDateRangeEnd;
                try
                {
                    localDateRangeStart = dateRangeStartUtc.ToLocalTime().Date;
                    localDateRangeEnd = dateRangeEndUtc.ToLocalTime().Date;

                    var entities = await datastore.GetAllAsync<UserActivityScoreEntity>(i => i.UserID == userID && i.ActivityWhenLocal >= localDateRangeStart && i.ActivityWhenLocal <= localDateRangeEnd);
                    var activityScores = entities.Select((i) => i.ToUserActivityScore());
                    return activityScores.ToList();
                }
                catch (Exception e)
                {
                    throw new UserFriendlyException("An error occurred while retrieving user activity scores", e);
                }
            }
        }
    }
}
