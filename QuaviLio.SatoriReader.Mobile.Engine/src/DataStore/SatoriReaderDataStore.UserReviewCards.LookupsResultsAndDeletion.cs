namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities;
    using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
    using QuaviLio.Meltetec.Common;
    using static QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

    /// <summary>
    /// Contains logic for interacting with user review cards within the Satori Reader data store.
    /// </summary>
    public partial class SatoriReaderDataStore
    {
        /// <summary>
        /// Encapsulation of user review card logic.
        /// </summary>
        public partial class SatoriReaderDataStoreUserReviewCards
        {
            /// <summary>
            /// Gets a list of <see cref="UserReviewCardCombined"/> objects which represent the user's current review cards.
            /// </summary>
            /// <param name="userID"> User ID. </param>
            /// <returns> List of <see cref="UserReviewCardCombined"/> objects. </returns>
            public async Task<List<UserReviewCardCombined>> GetUserReviewCardsAsync(string userID)
            {
                // Get the key
                var key = await this.GetUserReviewCardUserSetKey(userID);

                // Get review cards entities
                var cardsRaw = await this.GetUserReviewCardEntitiesAsync(key).ConfigureAwait(false);

                // Get review card statistics
                var statsRaw = await this.GetUserReviewCardStatisticsEntitiesAsync(key).ConfigureAwait(false);

                // Create a cached copy of metrics
                var metricsByCardID = statsRaw.ToDictionary(i => i.CardID);

                // Create full objects
                var cards = cardsRaw.Select(c => c.ToUserReviewCardCombined(metricsByCardID[c.CardID])).ToList();

                foreach (var card in cards)
                {
                    // Passing -1 loads every context of the card, because only a positive count
                    // limits the result.
                    var contexts = await this.GetUserReviewCardContextEntitiesAsync(card.CardID, -1);
                    // Contexts without a sentence ID have no text to show, so they are dropped
                    // here. Removing them early also keeps them out of the sentence lookup.
                    contexts = contexts.Where(i => i.SentenceID != null).ToList();

                    card.Contexts = contexts.Select(i => i.ToUserReviewCardContext()).ToList();

                    var sentencesRaw = await this.GetArticleSentencesForContextsAsync(contexts);
                    // The helper returns at most one sentence per distinct sentence ID, so the
                    // keys are unique here.
                    var sentences = sentencesRaw.ToDictionary(i => i.SentenceID);

                    foreach (var context in card.Contexts)
                    {
                        // A context whose sentence is not stored locally keeps its expression
                        // unset.
                        if (sentences.ContainsKey(context.SentenceID))
                        {
                            var sentence = sentences[context.SentenceID];
                            context.Expression = sentence.Expression;
                        }
                    }
                }

                return cards;
            }

            /// <summary>
            /// Gets a list of <see cref="ArticleSentence"/> objects, which - in their stub form - define distinct
            /// article and sentence IDs that might stem from review cards.
            /// </summary>
            /// <param name="userID"> User ID. </param>
            /// <returns> List of <see cref="ArticleSentence"/> stubs. </returns>
            public async Task<List<ArticleSentence>> GetDistinctUserReviewCardContextArticleSentencesAsync(string userID)
            {
                // A null user ID widens the query to context rows of every user. A non-null ID
                // restricts it to that user.
                IEnumerable<UserReviewCardContextEntity> results = null;

                if (userID == null)
                {
                    results = await this.datastore
                            .GetAllFromQueryAsync<UserReviewCardContextEntity>(
                                "select distinct ArticleCode, SentenceID from UserReviewCardContext where ArticleCode is not null AND SentenceID is not null;");
                }
                else
                {
                    results = await this.datastore
                            .GetAllFromQueryAsync<UserReviewCardContextEntity>(
                                "select distinct ArticleCode, SentenceID from UserReviewCardContext where ArticleCode is not null AND SentenceID is not null and UserID = ?;", userID);
                }

                // Only article code and sentence ID are selected, so the returned objects are
                // stubs with no sentence text.
                return results.Select(i => new ArticleSentence { ArticleCode = i.ArticleCode, SentenceID = i.SentenceID }).ToList();
            }

            /// <summary>
            /// Adds a user review card result.
            /// </summary>
            /// <param name="userID"> User ID. </param>
            /// <param name="cardID"> Card ID. </param>
            /// <param name="q"> The answer-quality of the user review card activity, in the domain [0, 5]. </param>
            /// <returns> A task representing the operation. </returns>
            public async Task AddUserReviewCardResultAsync(string userID, string cardID, int q)
            {
                // Preparation
                var key = await this.GetUserReviewCardUserSetKey(userID);

                var secondInterval = Defaults.SECOND_INTERVAL_SETTING;
                var easyBonusFactor = Defaults.EASY_BONUS_FACTOR_SETTING;

                // The defaults are formatted with the invariant culture, and the easy bonus with
                // one decimal. This lets them go through the same invariant parse below as a
                // stored user value.
                var localTimeZoneIDTask = this.datastore.UserSettings.GetUserPreferenceAsync(userID, Preferences.LOCAL_TIMEZONE_ID_SETTING, Defaults.LOCAL_TIMEZONE_ID_SETTING).ConfigureAwait(false);
                var secondIntervalTask = this.datastore.UserSettings.GetUserPreferenceAsync(userID, Preferences.SECOND_INTERVAL_SETTING, Defaults.SECOND_INTERVAL_SETTING.ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);
                var easyBonusFactorTask = this.datastore.UserSettings.GetUserPreferenceAsync(userID, Preferences.EASY_BONUS_FACTOR_SETTING, Defaults.EASY_BONUS_FACTOR_SETTING.ToString("F1", CultureInfo.InvariantCulture)).ConfigureAwait(false);

                // Get the stats for the selected card
                var statsTask = this.GetUserReviewCardStatisticsEntityAsync(key, cardID).ConfigureAwait(false);

                // The three preference reads and the statistics read were all started above and
                // are awaited only here, so they run concurrently.
                var timeZoneID = await localTimeZoneIDTask;
                var stats = await statsTask;
                var secondIntervalUserSetting = await secondIntervalTask;
                var easyBonusFactorUserSetting = await easyBonusFactorTask;

                // Get user preferences
                int.TryParse(secondIntervalUserSetting, NumberStyles.Number, CultureInfo.InvariantCulture, out secondInterval);
                double.TryParse(easyBonusFactorUserSetting, NumberStyles.Number, CultureInfo.InvariantCulture, out easyBonusFactor);

                // Do calculation
                var newConsecutiveCorrect = q >= 3 ? stats.ConsecutiveCorrect + 1 : 0;
                // Only one of the two totals changes per answer, so correct plus incorrect always
                // grows by exactly one.
                var newTotalCorrect = q >= 3 ? stats.TotalCorrect + 1 : stats.TotalCorrect;
                var newTotalIncorrect = q >= 3 ? stats.TotalIncorrect : stats.TotalIncorrect + 1;
                // The easiness factor is updated before the interval because the interval is
                // computed from the new factor, not the stored one.
                var newEF = SpacedRepetitionUtilities.GetNewEasinessFactor(stats.EF, q);
                // The streak value is passed as the repetition count, so a failed answer restarts
                // the schedule from the beginning.
                var interval = SpacedRepetitionUtilities.GetNextInterval(newConsecutiveCorrect, newEF, q, secondInterval, easyBonusFactor);
                var now = DateTimeOffset.UtcNow;
                // The due date is computed in the user's time zone so that due days match the
                // user's local calendar.
                var nextDue = SpacedRepetitionUtilities.GetNextDueDate(interval, timeZoneID);

                // The saved entity is kept so that the sync notice carries the values actually
                // written.
                var newStats = await this.AddOrUpdateUserReviewCardStatisticsEntityAsync(key, cardID, newTotalCorrect, newTotalIncorrect, newConsecutiveCorrect, newEF, q, now, nextDue);

                // Notify the user action to the data sync framework
                await this.datastore.syncItemProvider.GetSyncItem<UserReviewCardStatistics>()
                    .NotifyChangeAsync(userID, newStats.ToUserReviewCardStatistics(), DataSyncFramework.DataSyncOperation.Update);
            }

            /// <summary>
            /// Gets a list of <see cref="UserReviewCardExistingItemReference"/> objects, which identify existing user
            /// review card items.
            /// </summary>
            /// <param name="userID"> User ID. </param>
            /// <param name="articleCode"> [Required] Article code to check against. A <see cref="UserReviewCardExistingItemReference"/>
            /// will only be added to the results if one or more cards are connected to this article. </param>
            /// <param name="articleLinkedEntries"> [Required] List of entries linked to the full article text. A <see
            /// cref="UserReviewCardExistingItemReference"/> will only be added to the results if the given card's
            /// senses intersect with this list. </param>
            /// <returns> List of <see cref="UserReviewCardExistingItemReference"/> objects. </returns>
            public async Task<List<UserReviewCardExistingItemReference>> GetUserReviewCardExistingItemReferencesAsync(string userID, string articleCode, List<ArticleDictionaryEntry> articleLinkedEntries)
            {
                // Prepare
                var key = await this.GetUserReviewCardUserSetKey(userID);
                // If the article has no linked entries, the loop never runs and an empty list is
                // returned.
                var results = new List<UserReviewCardExistingItemReference>();

                // First get all contexts for this article code
                var contexts = await this.GetUserReviewCardContextEntitiesByArticleCodeAsync(key, articleCode);

                // Create return value prerequisites
                var senses = articleLinkedEntries.Select(i => i.SenseID).Distinct();

                // Do Linq
                foreach (var senseID in senses)
                {
                    // Get cards for this sense
                    var cards = await this.GetUserReviewCardEntitiesAsync(key, senseID);

                    // A sense with no cards produces no reference.
                    if (cards.Count() != 0)
                    {
                        var cardIDs = cards.Select(c => c.CardID).ToList();
                        // Only contexts from this article count. A card with no context here
                        // yields a reference with an empty sentence list.
                        var wantedSentenceIDs = contexts.Where(c => cardIDs.Contains(c.CardID)).Select(i => i.SentenceID).Distinct();

                        // All cards in this list share the queried sense, so the first card
                        // supplies the entry and sense IDs for the whole group.
                        var entry = new UserReviewCardExistingItemReference(cards[0].EntryID, cards[0].SenseID);
                        entry.SentenceIDs = wantedSentenceIDs.ToList();

                        results.Add(entry);
                    }
                }

                return results;
            }

            /// <summary>
            /// Deletes all user review cards.
            /// </summary>
            /// <param name="userID"> User ID. </param>
            /// <returns> A task representing the operation. </returns>
            public Task DeleteAllUserReviewCardsAsync(string userID)
            {
                throw new NotImplementedException("This method is not yet implemented in the client. Please delete cards from the server, and then synchronize.");
            }

            /// <summary>
            /// Deletes all user review cards that stem from the given entry-sense pair.
            /// </summary>
            /// <param name="userID"> User ID. </param>
            /// <param name="entryID"> Entry ID. </param>
            /// <param name="senseID"> Sense ID. </param>
            /// <returns> A task representing the operation. </returns>
            public async Task DeleteUserReviewCardsAsync(string userID, string entryID, string senseID)
            {
                // First get all cards for this entry and sense ID
                var key = await this.GetUserReviewCardUserSetKey(userID);
                // Cards are selected by sense ID within the user's set.
                var cards = await this.GetUserReviewCardEntitiesAsync(key, senseID).ConfigureAwait(false);

                foreach (var card in cards)
                {
                    // Each card goes through the single-card delete, so every removal is reported
                    // to sync on its own.
                    await this.DeleteUserReviewCardAsync(userID, card.CardID).ConfigureAwait(false);
                }
            }

            /// <summary>
            /// Deletes an existing user review card.
            /// </summary>
            /// <param name="userID"> User ID. </param>
            /// <param name="cardID"> Card ID. </param>
            /// <returns> A task representing the operation. </returns>
            public async Task DeleteUserReviewCardAsync(string userID, string cardID)
            {
                // Preparation
                var key = await this.GetUserReviewCardUserSetKey(userID);

                // A null result means no card matched in this user's set, and nothing is reported.
                var result = await this.DeleteUserReviewCardEntitiesAsync(key, cardID, true);

                if (result != null)
                {
                    // Notify the delete to the data sync framework
                    await this.datastore.syncItemProvider.GetSyncItem<UserReviewCard>()
                        .NotifyChangeAsync(userID, result.ToUserReviewCard(), DataSyncFramework.DataSyncOperation.Delete);
                }
            }

            // OPERATION: Delete card entity. Must return one card.
            private async Task<UserReviewCardEntity> DeleteUserReviewCardEntitiesAsync(UserReviewCardUserSetKey key, string cardID, bool notifySyncSystem)
            {
                var card = await this.GetUserReviewCardEntityAsync(key, cardID).ConfigureAwait(false);

                // Returning null before any delete leaves dependent rows untouched when the card
                // does not exist.
                if (card == null)
                {
                    return null;
                }

                // Contexts and statistics are removed before the card itself, so no step leaves
                // them pointing at a card that is already gone.
                await this.DeleteUserReviewCardContextEntitiesAsync(key, cardID);

                await this.DeleteUserReviewCardStatisticsEntityAsync(key, cardID);

                await this.DeleteUserReviewCardEntityAsync(key, cardID);

                // The entity read before deletion is returned so the caller can build the sync
                // payload from its former values.
                return card;
            }

            private async Task<UserReviewCardEntity> GetUserReviewCardEntityAsync(UserReviewCardUserSetKey key, string cardID)
            {
                return await this.datastore.GetFirstOrDefaultAsync<UserReviewCardEntity>(i => i.UserSetKey == key.UserSetKey && i.CardID == cardID);
            }

            private async Task<List<UserReviewCardEntity>> GetUserReviewCardEntitiesAsync(UserReviewCardUserSetKey key)
            {
                var resultRaw = await this.datastore.GetAllAsync<UserReviewCardEntity>(i => i.UserSetKey == key.UserSetKey);

                return resultRaw.ToList();
            }

            private async Task<List<UserReviewCardEntity>> GetUserReviewCardEntitiesAsync(UserReviewCardUserSetKey key, string senseID)
            {
                var resultRaw = await this.datastore.GetAllAsync<UserReviewCardEntity>(i => i.UserSetKey == key.UserSetKey && i.SenseID == senseID);

                return resultRaw.ToList();
            }

            private async Task<List<UserReviewCardContextEntity>> GetUserReviewCardContextEntitiesAsync(string cardID, int number)
            {
                var value = await this.datastore.GetAllAsync<UserReviewCardContextEntity>(i => i.CardID == cardID);

                // A zero or negative count means no limit.
                if (number > 0)
                {
                    value = value.Take(number);
                }

                return value.ToList();
            }

            // Get all context sentences for the contexts provided
            private async Task<List<ArticleSentence>> GetArticleSentencesForContextsAsync(IEnumerable<UserReviewCardContextEntity> contexts)
            {
                var sentences = new List<ArticleSentence>();
                // Keeping one context per sentence ID fetches each sentence once, even when
                // several contexts share it.
                var cleanContexts = contexts.GroupBy(i => i.SentenceID).Select(g => g.First());

                foreach (var context in cleanContexts)
                {
                    var sentence = await this.datastore.ArticleData.GetArticleSentenceAsync(context.ArticleCode, context.SentenceID);

                    // Sentences missing from the local article data are skipped rather than added
                    // as null.
                    if (sentence != null)
                    {
                        sentences.Add(sentence);
                    }
                }

                return sentences;
            }

            private async Task<List<UserReviewCardContextEntity>> GetUserReviewCardContextEntitiesBySetKeyAsync(UserReviewCardUserSetKey key)
            {
                var resultRaw = await this.datastore.GetAllAsync<UserReviewCardContextEntity>(i => i.UserSetKey == key.UserSetKey);

                return resultRaw.ToList();
            }

            private async Task<List<UserReviewCardContextEntity>> GetAllUserReviewCardContextEntitiesAsync()
            {
                var resultRaw = await this.datastore.GetAllAsync<UserReviewCardContextEntity>();
                return resultRaw.ToList();
            }

            private async Task<List<UserReviewCardContextEntity>> GetUserReviewCardContextEntitiesByArticleCodeAsync(UserReviewCardUserSetKey key, string articleCode)
            {
                var resultRaw = await this.datastore.GetAllAsync<UserReviewCardContextEntity>(i => i.UserSetKey == key.UserSetKey && i.ArticleCode == articleCode);

                return resultRaw.ToList();
            }

            private async Task<UserReviewCardStatisticsEntity> GetUserReviewCardStatisticsEntityAsync(UserReviewCardUserSetKey key, string cardID)
            {
                return await this.datastore.GetFirstOrDefaultAsync<UserReviewCardStatisticsEntity>(i => i.UserSetKey == key.UserSetKey && i.CardID == cardID);
            }

            private async Task<List<UserReviewCardStatisticsEntity>> GetUserReviewCardStatisticsEntitiesAsync(UserReviewCardUserSetKey key)
            {
                var resultRaw = await this.datastore.GetAllAsync<UserReviewCardStatisticsEntity>(i => i.UserSetKey == key.UserSetKey);

                return resultRaw.ToList();
            }
        }
    }
}
