/*
 * Keeps a user's reading history in SQLite: daily activity scores, per-article status (difficulty
 * and interest ratings plus read state), and article views. Local edits write the entity first and
 * then notify the matching sync item, which queues the change for upload. Incoming changes arrive
 * through the nested sync item classes. These call back into the same private entity helpers,
 * which do not notify, so applied remote changes are not queued again. Bulk imports insert every
 * row and then prune logical duplicates by key. A view row caches its article's read state, so
 * status updates also rewrite that cached state on the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaviLio.DataSyncFramework;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities;
using QuaviLio.Meltetec.Common;
using Newtonsoft.Json;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore
{
	public partial class SatoriReaderDataStore : SQLiteDataStore, IKeyValueDataStore
	{
		public partial class SatoriReaderDataStoreUserHistory
		{
			/// <summary>
			/// Select is lazy, so each date is parsed only when InsertAllAsync enumerates the rows.
			/// A string that is not exactly yyyy-MM-dd throws a FormatException at that point, not
			/// here.
			/// </summary>
			public async Task ImportUserActivityScoresAsync(IEnumerable<UserActivityScore> scores)
			{
				var entities = scores.Select(s => new UserActivityScoreEntity
				{
					UserID = s.UserID,
					ActivityWhenLocal = DateTime.ParseExact(s.ActivityWhenLocal, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture),
					Score = s.Score
				});

				// Rows are inserted blindly first; duplicates with rows already stored are
				// resolved afterwards by the prune step.
				await datastore.InsertAllAsync(entities);

				// Rows are logical duplicates when they share UserID and day. The key uses the
				// round-trip "o" format of the parsed date, so two imports of the same user and
				// day collapse to one row.
				await datastore.PruneLogicalDuplicatesAsync<UserActivityScoreEntity, string>(
					"UserActivityScore",
					new string[] { "UserID", "ActivityWhenLocal" }, 
					(i) => i.UserID + "_" + i.ActivityWhenLocal.ToString("o"));
			}

			/// <summary>
			/// Records a local view and queues it for upload. A missing status row counts as Unspecified
			/// and is promoted to ViewedLocally before the view is written, so the view caches the
			/// promoted state.
			/// </summary>
			public async Task AddUserArticleViewAsync(string userID, string code)
			{
				// A null status row yields a null-coalesced read state of 0, which is Unspecified.
				var status = await GetUserArticleStatusEntityAsync(userID, code).ConfigureAwait(false);
				var readState = (ArticleReadState)(status?.ReadState ?? 0);
				if (readState == ArticleReadState.Unspecified)
				{
					// Mark article as 'has been in library' because it has now been viewed.
					readState = ArticleReadState.ViewedLocally;
                    // Null ratings leave the stored ratings untouched. Because a read state is
                    // passed, this call also rewrites the cached state on any existing view row
                    // and notifies both sync items. The view is then written and notified a second
                    // time below.
                    await UpdateUserArticleStatusAsync(userID, code, null, null, readState);
                }

				// Update article view status
				var newEntity = await AddUserArticleViewEntityAsync(userID, code, DateTimeOffset.Now, readState);

				// NOTIFY CHANGE
				await datastore.syncItemProvider.GetSyncItem<UserArticleView>()
					.NotifyChangeAsync(userID, newEntity.ToUserArticleView(), DataSyncOperation.Update);
			}

			/// <summary>
			/// Reuses the first existing row for the user and article instead of adding another,
			/// then overwrites both its time and its cached read state. It never notifies sync, so
			/// callers that need an upload must notify themselves.
			/// </summary>
			async Task<UserArticleViewEntity> AddUserArticleViewEntityAsync(string userID, string code, DateTimeOffset whenViewed, ArticleReadState readState)
			{
				var entity = await GetUserArticleViewEntityAsync(userID, code);

				if (entity == null)
				{
					entity = new UserArticleViewEntity { UserID = userID, ArticleCode = code };				
				}

				entity.WhenViewed = whenViewed;
				entity.ReadState = (int)readState;

				await datastore.InsertOrReplaceAsync(entity);

				return entity;
			}

			/// <summary>
			/// Only an existing view is touched. A missing view returns null, and the caller then
			/// skips the view notification.
			/// </summary>
			async Task<UserArticleViewEntity> UpdateUserArticleViewCachedReadState(string userID, string code, ArticleReadState readState)
			{
				var entity = await GetUserArticleViewEntityAsync(userID, code);
				if (entity == null)
				{
					return null;
				}

				entity.ReadState = (int)readState;

				await datastore.InsertOrReplaceAsync(entity);

				return entity;
			}

			/// <summary>
			/// A readState of Unspecified (0) means no state filter, and a limit of 0 or less means no
			/// LIMIT. Results are newest first. Only userID is bound as a parameter; the other
			/// values are integers formatted into the SQL.
			/// </summary>
			public async Task<List<UserArticleView>> GetUserArticleViewsAsync(string userID, ArticleReadState readState, int limit)
			{
				// Start building query
				string sql = "SELECT * ";
				sql += "FROM UserArticleView ";
				sql += "WHERE UserID = ? ";
				if (readState != ArticleReadState.Unspecified)
				{
					// The enum's integer value is placed in the SQL text. For example, a state of
					// value 2 adds "AND ReadState = 2".
					sql += $"AND ReadState = {(int)readState} ";
				}
				sql += $"ORDER BY WhenViewed DESC ";
				if (limit > 0)
				{
					sql += $"LIMIT {limit};";
				}

				// Retrieve user article view entities
				var entities = await datastore.GetAllFromQueryAsync<UserArticleViewEntity>(sql, userID);

				// Convert entities
				return entities.ToList().Select(i => i.ToUserArticleView()).ToList();
			}

			/// <summary>
			/// Same insert-then-prune pattern as the score import. It leaves one row per user and
			/// article code.
			/// </summary>
			public async Task ImportUserArticleViewsAsync(IEnumerable<UserArticleView> views)
			{
				var entities = views.Select(i => new UserArticleViewEntity
				{
					UserID = i.UserID,
					ArticleCode = i.Code,
					WhenViewed = i.WhenViewed,
					ReadState = (int)i.ReadState
				});

				await datastore.InsertAllAsync(entities);

				await datastore.PruneLogicalDuplicatesAsync<UserArticleViewEntity, string>(
					"UserArticleView",
					new string[] { "UserID", "ArticleCode" }, 
					(i) => i.UserID + "_" + i.ArticleCode);
			}

			public async Task<List<UserArticleStatus>> GetUserArticleStatusAsync(string userID)
			{
				// Every status row for the user is returned. Any failure is rethrown as a
				// UserFriendlyException that keeps the original as its inner exception.
				try{
					var entities = await datastore.GetAllAsync<UserArticleStatusEntity>(item => item.UserID == userID);
					return entities.Select(i => i.ToUserArticleStatus()).ToList();
				} catch (Exception ex) {
					throw new UserFriendlyException("An error occurred while retrieving user statuses for all articles.", ex);
				}
			}

			public async Task<UserArticleStatus> GetUserArticleStatusAsync(string userID, string code)
			{
				try
				{
					// A missing row is not saved here. The caller gets an in-memory default, so it
					// reads as ViewedLocally with zero ratings.
					var entity = await GetUserArticleStatusEntityAsync(userID, code);

					// Make sure there is user activity information
					if (entity == null)
					{
						// Set default values
						entity = GetDefaultUserArticleStatusEntity(userID, code);
					}

					return entity.ToUserArticleStatus();
				} 
				catch (Exception ex)
				{
					throw new UserFriendlyException("An error occurred while retrieving user status information for the article.", ex);
				}
			}

			/// <summary>
			/// Each null argument leaves that field unchanged. The steps run in order: status row,
			/// cached view state, status notification, then view notification only if a view row
			/// existed. A failure part way is wrapped, but writes already made are not undone here.
			/// </summary>
			public async Task UpdateUserArticleStatusAsync(string userID, string code, int? difficultyRating, int? interestRating, ArticleReadState? readState)
			{
				try
				{
					var entity = await UpdateUserArticleStatusEntityAsync(userID, code, difficultyRating, interestRating, readState);
					UserArticleViewEntity updatedArticleView = null;

					// If the read state has changed then we should update cached status
					// in the most recent corresponding view.
					if (readState != null)
					{
						// Only a non-null read state touches the view. A ratings-only update
						// leaves the cached state alone.
						updatedArticleView = await UpdateUserArticleViewCachedReadState(userID, code, readState.Value);
					}

					// Notify data provider of change, so that changes are uploaded later.
					await datastore.syncItemProvider.GetSyncItem<UserArticleStatus>()
								   .NotifyChangeAsync(userID, entity.ToUserArticleStatus(), DataSyncOperation.Update);

					// NOTIFY CHANGE
					if (updatedArticleView != null)
					{
						await datastore.syncItemProvider.GetSyncItem<UserArticleView>()
									   .NotifyChangeAsync(userID, updatedArticleView.ToUserArticleView(), DataSyncOperation.Update);
					}

				}
				catch (Exception ex)
				{
					throw new UserFriendlyException("An error occurred while updating user status information for the article.", ex);
				}
			}

			/// <summary>
			/// Fetch-or-default, overlay the non-null fields, then InsertOrReplace. A new row
			/// therefore gets zero for any rating not supplied. For example, a call with only an
			/// interest rating of 3 stores interest 3, difficulty 0 and ViewedLocally.
			/// </summary>
			async Task<UserArticleStatusEntity> UpdateUserArticleStatusEntityAsync(string userID, string code, int? difficultyRating, int? interestRating, ArticleReadState? readstate)
			{
				var entity = await GetUserArticleStatusEntityAsync(userID, code);

				if (entity == null)
				{
					entity = GetDefaultUserArticleStatusEntity(userID, code);
				}

				if (difficultyRating != null)
				{
					entity.DifficultyRating = difficultyRating.Value;
				}

				if (interestRating != null)
				{
					entity.InterestRating = interestRating.Value;
				}

				if (readstate != null)
				{
					entity.ReadState = (int)readstate.Value;
				}

				await datastore.InsertOrReplaceAsync(entity);

				return entity;
			}

			/// <summary>
			/// Returns the first row matching both user and article code, or null when there is
			/// none.
			/// </summary>
			async Task<UserArticleViewEntity> GetUserArticleViewEntityAsync(string userID, string articleCode)
			{
				return await datastore.GetFirstOrDefaultAsync<UserArticleViewEntity>(i => i.UserID == userID && i.ArticleCode == articleCode);
			}

			async Task<UserArticleStatusEntity> GetUserArticleStatusEntityAsync(string userID, string articleCode)
			{
				return await datastore.GetFirstOrDefaultAsync<UserArticleStatusEntity>(item => item.UserID == userID && item.ArticleCode == articleCode);
			}

			/// <summary>
			/// New statuses start with zero ratings and ViewedLocally, not Unspecified, so a status
			/// created by an update counts as viewed.
			/// </summary>
			UserArticleStatusEntity GetDefaultUserArticleStatusEntity(string userID, string articleCode)
			{
				var entity = new UserArticleStatusEntity()
				{
					UserID = userID,
					ArticleCode = articleCode,
					InterestRating = 0,
					DifficultyRating = 0,
					ReadState = (int)ArticleReadState.ViewedLocally
				};

				return entity;
			}

			/// <summary>
			/// Same insert-then-prune pattern. Key UserID + "_" + ArticleCode leaves one status per
			/// user and article.
			/// </summary>
			public async Task ImportUserArticleStatusAsync(IEnumerable<UserArticleStatus> statuses)
			{
				var entities = statuses.Select(i => new UserArticleStatusEntity
				{
					UserID = i.UserID,
					ArticleCode = i.ArticleCode,
					InterestRating = i.InterestRating,
					DifficultyRating = i.DifficultyRating,
					ReadState = (int)i.ReadState
				});

				await datastore.InsertAllAsync(entities);

				await datastore.PruneLogicalDuplicatesAsync<UserArticleStatusEntity, string>(
					"UserArticleStatus",
					new string[] { "UserID", "ArticleCode" }, 
					(i) => i.UserID + "_" + i.ArticleCode);
			}

			/// <summary>
			/// Used for sending only. Applying or importing it throws, and nothing is stored
			/// locally for it.
			/// </summary>
			class UserActivityScoreIncrementSyncItem : ReplicaSyncItem
			{
				SatoriReaderDataStore.SatoriReaderDataStoreUserHistory dataStoreUserHistory;

				public UserActivityScoreIncrementSyncItem(SatoriReaderDataStore.SatoriReaderDataStoreUserHistory dataStoreUserHistory)
				{
					this.dataStoreUserHistory = dataStoreUserHistory;
				}

				public override string Name
				{
					get
					{
						return "UserActivityScoreIncrement";
					}
				}

				public override Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
				{
					throw new InvalidOperationException("This method should never be called on the replica.");
				}

				public override Task ImportAsync(IEnumerable<DataSyncChange> changes)
				{
					throw new NotImplementedException("This method should never by called on the replica.");
				}

				/// <summary>
				/// A fresh Guid makes each call return a new ID. Two increments for the same user
				/// therefore never share a record.
				/// </summary>
				public override string GetRecordID(object item)
				{
					var i = (UserActivityScoreIncrement)item;
					// NOTE: This record ID will never be used. Just need something unique.
					return String.Format("UserActivityScoreIncrement_{0}_{1}", i.UserID, Guid.NewGuid().ToString());
				}

				/// <summary>
				/// Returns a completed task without deleting anything, because no local rows exist
				/// for increments.
				/// </summary>
				public override async Task DeleteAllRecordsAsync(string userID)
				{
					// NOTE: Nothing to do. No need to call base methods, because they tend to delete all.

					await Task.CompletedTask;
				}

				public override object Deserialize(string serialized)
				{
					return Deserialize<UserActivityScoreIncrement>(serialized);
				}
			}

			class UserActivityScoreSyncItem : ReplicaSyncItem
			{
				SatoriReaderDataStore.SatoriReaderDataStoreUserHistory dataStoreUserHistory;

				public UserActivityScoreSyncItem(SatoriReaderDataStore.SatoriReaderDataStoreUserHistory dataStoreUserHistory)
				{
					this.dataStoreUserHistory = dataStoreUserHistory;
				}

				public override string Name
				{
					get
					{
						return "UserActivityScore";
					}
				}

				/// <summary>
				/// Only Create and Update are applied; any other operation, or a parse or store
				/// error, is reported as Error.
				/// </summary>
				public override async Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
				{
					// Deserialization sits outside the try, so any exception it throws propagates
					// instead of yielding Error.
					var v = Deserialize<UserActivityScore>(change.Payload);

					try
					{
						if (change.Operation == DataSyncOperation.Create ||
							change.Operation == DataSyncOperation.Update)
						{
							// Uses the same "yyyy-MM-dd" rule as the import; a bad date lands in
							// the catch block and yields Error.
							var d = DateTime.ParseExact(v.ActivityWhenLocal, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
							// The user comes from the change envelope, not from the payload's
							// UserID.
							await dataStoreUserHistory.SetUserActivityScoreEntityAsync(change.UserID, d, v.Score);

							// Create and Update are both reported as Update.
							return DataSyncOperation.Update;
						}
					}
					catch
					{
					}

					return DataSyncOperation.Error;
				}

				public override async Task ImportAsync(IEnumerable<DataSyncChange> changes)
				{
					// Lazy projection. Payloads are deserialized and cast as the import enumerates
					// them.
					var scores = changes.Select(c => (UserActivityScore)Deserialize(c.Payload));
					await dataStoreUserHistory.ImportUserActivityScoresAsync(scores);
				}

				public override string GetRecordID(object item)
				{
					var i = (UserActivityScore)item;
					// The ID is built from user and the raw date string, one record per user and
					// day, matching the import's prune key.
					return String.Format("UserActivityScore_{0}_{1}", i.UserID, i.ActivityWhenLocal);
				}

				public override async Task DeleteAllRecordsAsync(string userID)
				{
					// Removes every stored score for the user through the outer history store.
					await dataStoreUserHistory.DeleteAllUserActivityScoreData(userID);
				}

				public override object Deserialize(string serialized)
				{
					return Deserialize<UserActivityScore>(serialized);
				}
			}

			class UserArticleStatusSyncItem : ReplicaSyncItem
			{
				SatoriReaderDataStore.SatoriReaderDataStoreUserHistory dataStoreUserHistory;

				public UserArticleStatusSyncItem(SatoriReaderDataStore.SatoriReaderDataStoreUserHistory dataStoreUserHistory)
				{
					this.dataStoreUserHistory = dataStoreUserHistory;
				}

				public override string Name
				{
					get
					{
						return "UserArticleStatus";
					}
				}

				public override async Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
				{
					// As with scores, a deserialization exception escapes rather than returning
					// Error.
					var v = Deserialize<UserArticleStatus>(change.Payload);

					try
					{
						if (change.Operation == DataSyncOperation.Create ||
							change.Operation == DataSyncOperation.Update)
						{
							// Goes through the non-notifying entity helper. It neither queues an
							// upload nor rewrites the cached state on the view. Payload values
							// overlay the stored row.
							await dataStoreUserHistory.UpdateUserArticleStatusEntityAsync(change.UserID,
																						  v.ArticleCode,
																						  v.DifficultyRating,
																				          v.InterestRating,
																						  v.ReadState);

							// Reported as Update whether the row was new or existing.
							return DataSyncOperation.Update;
						}
					}
					catch
					{
					}

					// Reached for any operation other than Create or Update, or when the store
					// call throws.
					return DataSyncOperation.Error;
				}

				public override async Task ImportAsync(IEnumerable<DataSyncChange> changes)
				{
					// Lazy projection, deserialized and cast during the import's enumeration.
					var statuses = changes.Select(c => (UserArticleStatus)Deserialize(c.Payload));
					await dataStoreUserHistory.ImportUserArticleStatusAsync(statuses);
				}

				public override string GetRecordID(object item)
				{
					var i = (UserArticleStatus)item;
					// One record per user and article code, matching the status table's prune key.
					return String.Format("UserArticleStatus_{0}_{1}", i.UserID, i.ArticleCode);
				}

				public override async Task DeleteAllRecordsAsync(string userID)
				{
					await dataStoreUserHistory.DeleteAllUserArticleStatusData(userID);
				}

				public override object Deserialize(string serialized)
				{
					return Deserialize<UserArticleStatus>(serialized);
				}
			}

			class UserArticleViewSyncItem : ReplicaSyncItem
			{
				SatoriReaderDataStore.SatoriReaderDataStoreUserHistory dataStoreUserHistory;

				public UserArticleViewSyncItem(SatoriReaderDataStore.SatoriReaderDataStoreUserHistory dataStoreUserHistory)
				{
					this.dataStoreUserHistory = dataStoreUserHistory;
				}

				public override string Name
				{
					get
					{
						return "UserArticleView";
					}
				}

				/// <summary>
				/// Reports Create even when an existing view row was overwritten.
				/// </summary>
				public override async Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
				{
					var v = Deserialize<UserArticleView>(change.Payload);

					try
					{
						if (change.Operation == DataSyncOperation.Create ||
							change.Operation == DataSyncOperation.Update)
						{
							// Overwrites the stored time and cached read state with the payload's
							// values, through the non-notifying helper.
							await dataStoreUserHistory.AddUserArticleViewEntityAsync(change.UserID, v.Code, v.WhenViewed, v.ReadState);
							return DataSyncOperation.Create;
						}
					}
					catch
					{
					}

					return DataSyncOperation.Error;
				}

				public override async Task ImportAsync(IEnumerable<DataSyncChange> changes)
				{
					// Lazy projection; each payload becomes a view before insert and prune.
					var views = changes.Select(c => (UserArticleView)Deserialize(c.Payload));
					await dataStoreUserHistory.ImportUserArticleViewsAsync(views);
				}

				public override string GetRecordID(object item)
				{
					var i = (UserArticleView)item;
					// Uses the view's Code, so IDs line up with the view table's prune key.
					return String.Format("UserArticleView_{0}_{1}", i.UserID, i.Code);
				}

				public override async Task DeleteAllRecordsAsync(string userID)
				{
                    // Removes every stored view row for the user.
                    await dataStoreUserHistory.DeleteAllUserArticleViewData(userID);
				}

				public override object Deserialize(string serialized)
				{
					return Deserialize<UserArticleView>(serialized);
				}
			}
        }
    }
}
