/*
 * Connects the sync framework to the local review-card tables. Two nested sync items turn incoming
 * changes for card contexts and card statistics into writes through the enclosing store, and the
 * protected and private helpers query, sort, find-or-insert, update and delete the SQLite
 * entities. An incoming Create or Update is applied only when the parent card row already exists
 * for the payload's user set; otherwise it is reported as Ignore. Deletes from the feed are
 * ignored, and local deletes are not passed on to the base notifier. The statistics item reports
 * order 10 and the context item order 20.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuaviLio.DataSyncFramework;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities;
using QuaviLio.Meltetec.Common;


namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore
{
	public partial class SatoriReaderDataStore
	{
		public partial class SatoriReaderDataStoreUserReviewCards
		{
			/// <summary>
			/// Sync adapter for card contexts, which link a card to the article sentence it was met
			/// in; all writes go through the enclosing store passed to the constructor.
			/// </summary>
			private class UserReviewCardContextSyncItem : ReplicaSyncItem
			{
				private SatoriReaderDataStoreUserReviewCards dataStoreUserReviewCards;

				public UserReviewCardContextSyncItem(SatoriReaderDataStoreUserReviewCards dataStoreUserReviewCards)
				{
					this.dataStoreUserReviewCards = dataStoreUserReviewCards;
				}

				public override string Name
				{
					get { return "UserReviewCardContext"; }
				}

				public override int DefaultOrder
				{
					get { return 20; }
				}

				/// <summary>
				/// Deserialization and key construction run outside the try, so a bad payload
				/// throws to the caller, while any failure inside the try is swallowed and reported
				/// as Ignore. Ignore is also returned for Delete and when the card is missing. An
				/// applied Update is reported as Create.
				/// </summary>
				public override async Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
				{
					UserReviewCardContext context = Deserialize<UserReviewCardContext>(change.Payload);
					UserReviewCardUserSetKey key = new UserReviewCardUserSetKey(context.UserID, context.UserSetKey);

					try
					{
						if (change.Operation == DataSyncOperation.Create || change.Operation == DataSyncOperation.Update)
						{
							UserReviewCardEntity entity = await this.dataStoreUserReviewCards.GetUserReviewCardEntityAsync(key, context.CardID);

							if (entity != null)
							{
								// EntryID and SenseID come from the stored card rather than the
								// payload. Because the add helper is find-or-insert on CardID and
								// SentenceID, replaying the same change leaves the existing row
								// untouched.
								await this.dataStoreUserReviewCards.AddUserReviewCardContextEntityAsync(key, entity.CardID, context.ArticleCode, entity.EntryID, entity.SenseID, context.SentenceID);

								return DataSyncOperation.Create;
							}
						}
						else if (change.Operation == DataSyncOperation.Delete)
						{
							return DataSyncOperation.Ignore;
						}
					}
					catch
					{
					}

					return DataSyncOperation.Ignore;
				}

				public override async Task ImportAsync(IEnumerable<DataSyncChange> changes)
				{
					// Select is lazy, so each payload is deserialized only when the import
					// enumerates the sequence, and a cast failure surfaces there.
					var list = changes.Select(c => (UserReviewCardContext)Deserialize(c.Payload));

					await this.dataStoreUserReviewCards.ImportUserReviewCardContextsAsync(list);
				}

				public override string GetRecordID(object item)
				{
					UserReviewCardContext record = (UserReviewCardContext)item;

					// One record per card and sentence: card "c1" with sentence "s9" gives
					// "UserReviewCardContext_c1_s9", the same pair the add helper uses to detect
					// an existing row.
					return string.Format("UserReviewCardContext_{0}_{1}", record.CardID, record.SentenceID);
				}

				public async override Task DeleteAllRecordsAsync(string userID)
				{
					await this.dataStoreUserReviewCards.DeleteAllUserReviewCardContextData(userID);
				}

				/// <summary>
				/// Clears Expression on the caller's own object before handing it to the base
				/// notifier, so the caller also sees it as null afterwards.
				/// </summary>
				public override async Task NotifyChangeAsync<T>(string userID, T item, DataSyncOperation operation)
				{
					if (operation == DataSyncOperation.Delete)
					{
						return;
					}

					(item as UserReviewCardContext).Expression = null;

					await base.NotifyChangeAsync(userID, item, operation);
				}
				
				/// <summary>
				/// Used by ImportAsync; the generic overload does the actual work.
				/// </summary>
				public override object Deserialize(string serialized)
				{
					return Deserialize<UserReviewCardContext>(serialized);
				}
			}

			/// <summary>
			/// Sync adapter for per-card review statistics, sharing the same store reference as the
			/// context item.
			/// </summary>
			private class UserReviewCardStatisticsSyncItem : ReplicaSyncItem
			{
				private SatoriReaderDataStoreUserReviewCards dataStoreUserReviewCards;

				public UserReviewCardStatisticsSyncItem(SatoriReaderDataStoreUserReviewCards dataStoreUserReviewCards)
				{
					this.dataStoreUserReviewCards = dataStoreUserReviewCards;
				}

				public override string Name
				{
					get { return "UserReviewCardStatistics"; }
				}

				public override int DefaultOrder
				{
					get { return 10; }
				}

				/// <summary>
				/// Unlike contexts, an applied change is reported as Update, and every counter and
				/// date from the payload overwrites the local row, so the most recently applied
				/// change wins.
				/// </summary>
				public override async Task<DataSyncOperation> ApplyChangeAsync(DataSyncChange change)
				{
					UserReviewCardStatistics stats = Deserialize<UserReviewCardStatistics>(change.Payload);
					UserReviewCardUserSetKey key = new UserReviewCardUserSetKey(stats.UserID, stats.UserSetKey);

					try
					{
						if (change.Operation == DataSyncOperation.Create || change.Operation == DataSyncOperation.Update)
						{
							UserReviewCardEntity entity = await this.dataStoreUserReviewCards.GetUserReviewCardEntityAsync(key, stats.CardID);

							if (entity != null)
							{
								await this.dataStoreUserReviewCards.AddOrUpdateUserReviewCardStatisticsEntityAsync(key, stats.CardID, stats.TotalCorrect, stats.TotalIncorrect, stats.ConsecutiveCorrect, stats.EF, stats.Q, stats.WhenUpdated, stats.NextDueDate);

								return DataSyncOperation.Update;
							}
							else
							{
								return DataSyncOperation.Ignore;
							}
						}
						else if (change.Operation == DataSyncOperation.Delete)
						{
							return DataSyncOperation.Ignore;
						}
					}
					catch
					{
					}

					return DataSyncOperation.Ignore;
				}

				public override async Task ImportAsync(IEnumerable<DataSyncChange> changes)
				{
					// Like the context import, deserialization is deferred until the store
					// enumerates the sequence.
					var list = changes.Select(c => (UserReviewCardStatistics)Deserialize(c.Payload));
					
					await this.dataStoreUserReviewCards.ImportUserReviewCardStatisticsAsync(list);
				}
				
				public override string GetRecordID(object item)
				{
					UserReviewCardStatistics record = (UserReviewCardStatistics)item;

					// One record per card, for example "UserReviewCardStatistics_c1"; neither the
					// user nor the user set appears in the ID.
					return string.Format("UserReviewCardStatistics_{0}", record.CardID);
				}

				public async override Task DeleteAllRecordsAsync(string userID)
				{
					await this.dataStoreUserReviewCards.DeleteAllUserReviewCardStatisticsData(userID);
				}

				/// <summary>
				/// Same rule as contexts: deletes are not passed on, but here the item goes to the
				/// base notifier unchanged.
				/// </summary>
				public override async Task NotifyChangeAsync<T>(string userID, T item, DataSyncOperation operation)
				{
					if (operation == DataSyncOperation.Delete)
					{
						return;
					}
					
					await base.NotifyChangeAsync(userID, item, operation);
				}

				public override object Deserialize(string serialized)
				{
					return Deserialize<UserReviewCardStatistics>(serialized);
				}
			}

			/// <summary>
			/// All bounds are inclusive and the filter runs in the store query, while sorting and
			/// paging happen in memory on the result. Rows are matched by UserSetKey only. With
			/// limitToCardsWithAtLeastOneResponse true, minimumEncounters is 1, so a row with
			/// TotalCorrect 0 and TotalIncorrect 2 passes but one with 0 and 0 does not; with
			/// false, the last clause admits any non-negative counts.
			/// </summary>
			protected async Task<List<UserReviewCardStatisticsEntity>> GetUserReviewCardStatisticsEntitiesAsync(
				UserReviewCardUserSetKey key,
				DateTimeOffset dueDateGreaterThanOrEqualTo,
				DateTimeOffset dueDateLessThanOrEqualTo,
				DateTimeOffset lastEncounteredGreaterThanOrEqualTo,
				DateTimeOffset lastEncounteredLessThanOrEqualTo,
				int qGreaterThanOrEqualTo,
				int qLessThanOrEqualTo,
				int consecutiveCorrectGreaterThanOrEqualTo,
				int consecutiveCorrectLessThanOrEqualTo,
				int totalCorrectGreaterThanOrEqualTo,
				int totalCorrectLessThanOrEqualTo,
				int totalIncorrectGreaterThanOrEqualTo,
				int totalIncorrectLessThanOrEqualTo,
				bool limitToCardsWithAtLeastOneResponse,
				UserReviewCardSortOrder order,
				int skip,
				int take)
			{
				int minimumEncounters = limitToCardsWithAtLeastOneResponse == true ? 1 : 0;
				
				var statistics = await this.datastore.GetAllAsync<UserReviewCardStatisticsEntity>(
					i =>
						i.UserSetKey == key.UserSetKey &&
						i.NextDueDate >= dueDateGreaterThanOrEqualTo &&
						i.NextDueDate <= dueDateLessThanOrEqualTo &&
						i.WhenUpdated >= lastEncounteredGreaterThanOrEqualTo &&
						i.WhenUpdated <= lastEncounteredLessThanOrEqualTo &&
						i.Q >= qGreaterThanOrEqualTo &&
						i.Q <= qLessThanOrEqualTo &&
						i.ConsecutiveCorrect >= consecutiveCorrectGreaterThanOrEqualTo &&
						i.ConsecutiveCorrect <= consecutiveCorrectLessThanOrEqualTo &&
						i.TotalCorrect >= totalCorrectGreaterThanOrEqualTo &&
						i.TotalCorrect <= totalCorrectLessThanOrEqualTo &&
						i.TotalIncorrect >= totalIncorrectGreaterThanOrEqualTo &&
						i.TotalIncorrect <= totalIncorrectLessThanOrEqualTo &&
						(i.TotalCorrect >= minimumEncounters || i.TotalIncorrect >= minimumEncounters)
				);

				return GetSortedUserReviewCardStatisticsEntities(
					statistics,
					order,
					skip,
					take
				);
			}

			/// <summary>
			/// Sorting uses LINQ's stable OrderBy, so ties keep the store's order. None and any
			/// unlisted value leave the input order as it is. Paging then applies: skip 20, take 10
			/// returns the 21st through 30th items, or fewer if the input is shorter.
			/// </summary>
			protected List<UserReviewCardStatisticsEntity> GetSortedUserReviewCardStatisticsEntities(
				IEnumerable<UserReviewCardStatisticsEntity> unsorted,
				UserReviewCardSortOrder order,
				int skip,
				int take)
			{
				IEnumerable<UserReviewCardStatisticsEntity> sorted;

				switch (order)
				{
					case UserReviewCardSortOrder.Random:
						// Each element gets one key drawn from the shared random generator, which
						// gives a shuffle.
						sorted = unsorted.OrderBy(i => this.random.Next());
						break;
					
					case UserReviewCardSortOrder.WhenDueAscending:
						sorted = unsorted.OrderBy(i => i.NextDueDate);
						break;

					case UserReviewCardSortOrder.WhenDueDescending:
						sorted = unsorted.OrderByDescending(i => i.NextDueDate);
						break;

					case UserReviewCardSortOrder.ConsecutiveCorrectAscending:
						sorted = unsorted.OrderBy(i => i.ConsecutiveCorrect);
						break;

					case UserReviewCardSortOrder.ConsecutiveCorrectDescending:
						sorted = unsorted.OrderByDescending(i => i.ConsecutiveCorrect);
						break;

					case UserReviewCardSortOrder.None:
					default:
						sorted = unsorted;
						break;
				}

				return sorted.Skip(skip).Take(take).ToList();
			}

			/// <summary>
			/// The lookup matches all five identity fields, and an existing row is returned
			/// unchanged, so the expression, definition and whenCreated passed in are ignored in
			/// that case.
			/// </summary>
			private async Task<UserReviewCardEntity> AddUserReviewCardEntityAsync(
				UserReviewCardUserSetKey key,
				string cardID,
				string entryID,
				string senseID,
				string cardType,
				string expression,
				string definition,
				DateTimeOffset whenCreated
			)
			{
				UserReviewCardEntity entity = await this.datastore.GetFirstOrDefaultAsync<UserReviewCardEntity>(i => i.UserSetKey == key.UserSetKey && i.CardID == cardID && i.EntryID == entryID && i.SenseID == senseID && i.CardType == cardType);

				if (entity != null)
				{
					return entity;
				}

				entity = new UserReviewCardEntity()
				{
					UserSetKey = key.UserSetKey,
					UserID = key.UserID,
					CardID = cardID,
					EntryID = entryID,
					SenseID = senseID,
					CardType = cardType,
					WhenCreated = whenCreated,
					IsActive = true,
					Expression = expression,
					Definition = definition
				};

				await this.datastore.InsertOrReplaceAsync(entity);

				return entity;
			}

			/// <summary>
			/// The existing-row check matches CardID and SentenceID only, without the user set key.
			/// The entryID and senseID parameters are not written to the new entity.
			/// </summary>
			private async Task<UserReviewCardContextEntity> AddUserReviewCardContextEntityAsync(
				UserReviewCardUserSetKey key,
				string cardID,
				string articleCode,
				string entryID,
				string senseID,
				string sentenceID)
			{
				UserReviewCardContextEntity entity = await this.datastore.GetFirstOrDefaultAsync<UserReviewCardContextEntity>(i => i.CardID == cardID && i.SentenceID == sentenceID);

				if (entity != null)
				{
					return entity;
				}

				// WhenCreated is the local insert time, not a time taken from the synced payload.
				DateTimeOffset now = DateTimeOffset.UtcNow;

				entity = new UserReviewCardContextEntity()
				{
					UserSetKey = key.UserSetKey,
					UserID = key.UserID,
					CardID = cardID,
					WhenCreated = now,
					IsActive = true,
					ArticleCode = articleCode,
					SentenceID = sentenceID
				};

				await this.datastore.InsertOrReplaceAsync(entity);

				return entity;
			}

			/// <summary>
			/// Find-or-insert keyed by user set and card. A new row starts with zero counters, EF
			/// 2.5, Q 4, and a next due date equal to now, so the card is due immediately.
			/// </summary>
			private async Task<UserReviewCardStatisticsEntity> AddUserReviewCardStatisticsEntityAsync(UserReviewCardUserSetKey key, string cardID)
			{
				UserReviewCardStatisticsEntity entity = await this.datastore.GetFirstOrDefaultAsync<UserReviewCardStatisticsEntity>(i => i.UserSetKey == key.UserSetKey && i.CardID == cardID);

				if (entity != null)
				{
					return entity;
				}

				DateTimeOffset now = DateTimeOffset.UtcNow;

				entity = new UserReviewCardStatisticsEntity()
				{
					UserSetKey = key.UserSetKey,
					UserID = key.UserID,
					CardID = cardID,
					TotalCorrect = 0,
					TotalIncorrect = 0,
					ConsecutiveCorrect = 0,
					EF = 2.5,
					Q = 4,
					WhenUpdated = now,
					NextDueDate = now
				};

				await this.datastore.InsertOrReplaceAsync(entity);

				return entity;
			}

			/// <summary>
			/// When no row exists, the add helper first inserts one with defaults and then every
			/// field is overwritten and saved again, so a missing row costs two writes.
			/// </summary>
			private async Task<UserReviewCardStatisticsEntity> AddOrUpdateUserReviewCardStatisticsEntityAsync(
				UserReviewCardUserSetKey key,
				string cardID,
				int totalCorrect,
				int totalIncorrect,
				int consecutiveCorrect,
				double ef,
				int q,
				DateTimeOffset whenUpdated,
				DateTimeOffset nextDueDate)
			{
				UserReviewCardStatisticsEntity entity = await GetUserReviewCardStatisticsEntityAsync(key, cardID);

				if (entity == null)
				{
					entity = await AddUserReviewCardStatisticsEntityAsync(key, cardID);
				}

				entity.TotalCorrect = totalCorrect;
				entity.TotalIncorrect = totalIncorrect;
				entity.ConsecutiveCorrect = consecutiveCorrect;
				entity.EF = ef;
				entity.Q = q;
				entity.WhenUpdated = whenUpdated;
				entity.NextDueDate = nextDueDate;

				await this.datastore.InsertOrReplaceAsync(entity);

				return entity;
			}

			/// <summary>
			/// Removes every matching row, not just the first; no matches means nothing is deleted.
			/// </summary>
			private async Task DeleteUserReviewCardEntityAsync(UserReviewCardUserSetKey key, string cardID)
			{
				var entities = await this.datastore.GetAllAsync<UserReviewCardEntity>(i => i.UserSetKey == key.UserSetKey && i.CardID == cardID);

				foreach (var entity in entities)
				{
					await this.datastore.DeleteAsync(entity);
				}
			}

			/// <summary>
			/// Matches on CardID alone, ignoring the key, so contexts for that card ID are removed
			/// across all user sets.
			/// </summary>
			private async Task DeleteUserReviewCardContextEntitiesAsync(UserReviewCardUserSetKey key, string cardID)
			{
				var entities = await this.datastore.GetAllAsync<UserReviewCardContextEntity>(i => i.CardID == cardID);

				foreach (var entity in entities)
				{
					await this.datastore.DeleteAsync(entity);
				}
			}

			/// <summary>
			/// Removes every statistics row for the card within the given user set.
			/// </summary>
			private async Task DeleteUserReviewCardStatisticsEntityAsync(UserReviewCardUserSetKey key, string cardID)
			{
				var entities = await this.datastore.GetAllAsync<UserReviewCardStatisticsEntity>(i => i.UserSetKey == key.UserSetKey && i.CardID == cardID);

				foreach (var entity in entities)
				{
					await this.datastore.DeleteAsync(entity);
				}
			}

			/// <summary>
			/// Resolves the user's review-card set through the user-preference store, passing
			/// userID as the final argument of the lookup, and pairs the result with userID.
			/// </summary>
			private async Task<UserReviewCardUserSetKey> GetUserReviewCardUserSetKey(string userID)
			{
				string userSetKey = await this.datastore.UserSettings.GetUserPreferenceAsync(userID, Constants.Preferences.USER_REVIEW_CARD_USER_SET_KEY, userID);

				return new UserReviewCardUserSetKey(userID, userSetKey);
			}
		}
	}
}
