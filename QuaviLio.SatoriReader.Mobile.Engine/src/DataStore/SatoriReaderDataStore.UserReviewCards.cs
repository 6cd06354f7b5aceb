/*
 * Holds the review-card part of the data store. The constructor keeps the outer store and logger
 * and registers the card, context and statistics sync items, so they exist as soon as an instance
 * is built. The deletion methods clear one table each for a single user.
 */
using System;
using System.Threading.Tasks;
using QuaviLio.DataSyncFramework;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities;
using Newtonsoft.Json;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore
{
	public partial class SatoriReaderDataStore
	{
		public partial class SatoriReaderDataStoreUserReviewCards
		{
			SatoriReaderDataStore datastore;
			ILogger logger;

			Random random = new Random();

	        public SatoriReaderDataStoreUserReviewCards(SatoriReaderDataStore datastore, ILogger logger)
	        {
	            this.datastore = datastore;
	            this.logger = logger;

				// Register Sync Item Providers
				datastore.syncItemProvider.RegisterSyncItem<UserReviewCard>(new UserReviewCardSyncItem(this));
				datastore.syncItemProvider.RegisterSyncItem<UserReviewCardContext>(new UserReviewCardContextSyncItem(this));
				datastore.syncItemProvider.RegisterSyncItem<UserReviewCardStatistics>(new UserReviewCardStatisticsSyncItem(this));
			}

			/***********************************/
			/*** DELETION METHODS			 ***/
			/***********************************/

			public async Task DeleteAllUserReviewCardData(string userID)
			{
				// Deletes only rows whose UserID matches; other users' cards remain.
				await datastore.DeleteAllAsync<UserReviewCardEntity>((i) => i.UserID == userID);
			}

			public async Task DeleteAllUserReviewCardContextData(string userID)
			{
	            // Same per-user rule, applied to the card context table.
	            await datastore.DeleteAllAsync<UserReviewCardContextEntity>((i) => i.UserID == userID);
			}

			public async Task DeleteAllUserReviewCardStatisticsData(string userID)
			{
				// Same per-user rule, applied to the statistics table.
				await datastore.DeleteAllAsync<UserReviewCardStatisticsEntity>((i) => i.UserID == userID);
			}
		}
	}
}
