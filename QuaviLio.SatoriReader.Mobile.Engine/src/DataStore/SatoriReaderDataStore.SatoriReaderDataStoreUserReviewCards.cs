/*
 * Moves review card data between sync imports, locally created cards and filtered study queries
 * for one user's card set. The three import methods map incoming records to entities, bulk insert
 * them through the shared datastore and then prune rows that repeat a logical key. Adding cards
 * looks up the user's set key and creates any missing direction cards, each with a statistics row.
 * It then announces every creation to the sync layer and attaches a context for the source
 * sentence to every card of the sense. Querying filters statistics rows first, then fetches each
 * card's entity and up to three contexts concurrently and merges them, in statistics order, into
 * combined cards.
 */
using QuaviLio.DataSyncFramework;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore.SQLite.Entities;
using QuaviLio.Meltetec.Common;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine.DataStore
{
    public partial class SatoriReaderDataStore
    {
        public partial class SatoriReaderDataStoreUserReviewCards
        {
            /// <summary>
            /// Tag passed as the component name to every logger call here; it reads
            /// "SatoriReaderDataStore.SatoriReaderDataStoreUserReviewCards".
            /// </summary>
            private static readonly string COMPONENT_NAME = $"{nameof(SatoriReaderDataStore)}.{nameof(SatoriReaderDataStoreUserReviewCards)}";

            /// <summary>
            /// Imported cards are always stored as active, whatever the incoming record says. After
            /// the bulk insert, duplicates are judged by CardID alone, so two rows with the same
            /// CardID count as one logical card even if their other fields differ.
            /// </summary>
            public async Task ImportUserReviewCardsAsync(IEnumerable<UserReviewCard> cards)
            {
                // The projection is lazy; the mapping runs when the insert enumerates it, not
                // here.
                IEnumerable<UserReviewCardEntity> entities = cards.Select(i => new UserReviewCardEntity
                {
                    UserID = i.UserID,
                    UserSetKey = i.UserSetKey,
                    CardID = i.CardID,
                    CardType = i.CardType,
                    EntryID = i.EntryID,
                    SenseID = i.SenseID,
                    Definition = i.Definition,
                    Expression = i.Expression,
                    WhenCreated = i.WhenCreated,
                    IsActive = true
                });

                await datastore.InsertAllAsync<UserReviewCardEntity>(entities, true);
                // Runs only after the insert has completed, so the duplicate check covers the rows
                // just written together with those already stored.
                await datastore.PruneLogicalDuplicatesAsync<UserReviewCardEntity, string>(
                    "UserReviewCard",
                    new string[] { nameof(UserReviewCardEntity.CardID) },
                    (entity) => entity.CardID);
            }

            /// <summary>
            /// Contexts are logically unique on the combination of user, set key, card, article and
            /// sentence, so one card may keep many contexts from different sentences or articles.
            /// </summary>
            public async Task ImportUserReviewCardContextsAsync(IEnumerable<UserReviewCardContext> contexts)
            {
                IEnumerable<UserReviewCardContextEntity> entities = contexts.Select(i => new UserReviewCardContextEntity
                {
                    UserID = i.UserID,
                    UserSetKey = i.UserSetKey,
                    CardID = i.CardID,
                    SentenceID = i.SentenceID,
                    ArticleCode = i.ArticleCode,
                    Expression = i.Expression,
                    WhenCreated = i.WhenCreated,
                    IsActive = true
                });

                await datastore.InsertAllAsync<UserReviewCardContextEntity>(entities, true);
                // The key joins the five fields with underscores. For user u, set k, card c,
                // article a and sentence s it is "u_k_c_a_s"; a null part concatenates as an empty
                // string, giving for instance "u_k_c_a_".
                await datastore.PruneLogicalDuplicatesAsync<UserReviewCardContextEntity, string>(
                    "UserReviewCardContext",
                    new string[] { nameof(UserReviewCardContextEntity.UserID), nameof(UserReviewCardContextEntity.UserSetKey), nameof(UserReviewCardContextEntity.CardID), nameof(UserReviewCardContextEntity.ArticleCode), nameof(UserReviewCardContextEntity.SentenceID) },
                    (entity) => entity.UserID + "_" + entity.UserSetKey + "_" + entity.CardID + "_" + entity.ArticleCode + "_" + entity.SentenceID);
            }

            /// <summary>
            /// Statistics entities carry no IsActive flag. Like cards they are deduplicated on
            /// CardID only, which leaves one statistics row per card.
            /// </summary>
            public async Task ImportUserReviewCardStatisticsAsync(IEnumerable<UserReviewCardStatistics> items)
            {
                IEnumerable<UserReviewCardStatisticsEntity> entities = items.Select(i => new UserReviewCardStatisticsEntity
                {
                    UserID = i.UserID,
                    CardID = i.CardID,
                    UserSetKey = i.UserSetKey,
                    ConsecutiveCorrect = i.ConsecutiveCorrect,
                    TotalCorrect = i.TotalCorrect,
                    TotalIncorrect = i.TotalIncorrect,
                    Q = i.Q,
                    EF = i.EF,
                    NextDueDate = i.NextDueDate,
                    WhenUpdated = i.WhenUpdated
                });

                await datastore.InsertAllAsync<UserReviewCardStatisticsEntity>(entities, true);
                await datastore.PruneLogicalDuplicatesAsync<UserReviewCardStatisticsEntity, string>(
                    "UserReviewCardStatistics",
                    new string[] { nameof(UserReviewCardStatisticsEntity.CardID) },
                    (entity) => entity.CardID);
            }

            /// <summary>
            /// Ensures the sense has a card for each requested direction, then records the given
            /// article sentence as a context on all of the sense's cards. Sync notifications go out
            /// for new cards, new statistics rows and every context written.
            /// </summary>
            public async Task AddUserReviewCardsAsync(string userID, string entryID, string senseID, string expression, string definition, string articleCode, string sentenceID, UserReviewCardCreationDirections directions)
            {
                // The existing cards for this sense in the user's set decide which directions
                // still need a card.
                UserReviewCardUserSetKey key = await GetUserReviewCardUserSetKey(userID).ConfigureAwait(false);
                List<UserReviewCardEntity> cards = await GetUserReviewCardEntitiesAsync(key, senseID).ConfigureAwait(false);

                string[] cardTypes = null;

                // Maps the requested directions to card type codes; only these three values yield
                // an array for the loop below to walk.
                if (directions == UserReviewCardCreationDirections.Both)
                {
                    cardTypes = new string[] { "JE", "EJ" };
                }
                else if (directions == UserReviewCardCreationDirections.JapaneseToEnglishOnly)
                {
                    cardTypes = new string[] { "JE" };
                }
                else if (directions == UserReviewCardCreationDirections.EnglishToJapaneseOnly)
                {
                    cardTypes = new string[] { "EJ" };
                }

                List<Task<UserReviewCardEntity>> newlyCreatedCardTasks = new List<Task<UserReviewCardEntity>>();
                List<Task<UserReviewCardStatisticsEntity>> cardStatisticsTasks = new List<Task<UserReviewCardStatisticsEntity>>();

                // Example: directions Both with an existing JE card for the sense creates only an
                // EJ card, so one card and one statistics row are added.
                foreach (var cardType in cardTypes)
                {
                    if (cards.Where(c => c.CardType == cardType).FirstOrDefault() == null)
                    {
                        // The card row and its statistics row share this fresh GUID, which is what
                        // links them.
                        string cardID = Guid.NewGuid().ToString();

                        // The tasks start here without being awaited, so the inserts for both
                        // directions run concurrently and are gathered below.
                        newlyCreatedCardTasks.Add(AddUserReviewCardEntityAsync(key, cardID, entryID, senseID, cardType, expression, definition, DateTimeOffset.UtcNow));
                        cardStatisticsTasks.Add(AddUserReviewCardStatisticsEntityAsync(key, cardID));
                    }
                }

                // Task.WhenAll keeps the order of the task list, so the card and statistics arrays
                // line up by direction.
                UserReviewCardEntity[] newlyCreatedCards = await Task.WhenAll(newlyCreatedCardTasks).ConfigureAwait(false);
                UserReviewCardStatisticsEntity[] newlyCreatedStatisticsItems = await Task.WhenAll(cardStatisticsTasks).ConfigureAwait(false);

                // Merging the new cards into the existing list lets the context step below cover
                // old and new cards alike.
                cards.AddRange(newlyCreatedCards);

                // One Create notification is sent per newly created card. If every direction already
                // had a card, nothing is sent.
                ISyncItem cardSyncItem = datastore.syncItemProvider.GetSyncItem<UserReviewCard>();

                foreach (var card in newlyCreatedCards)
                {
                    await cardSyncItem.NotifyChangeAsync<UserReviewCard>(userID, card.ToUserReviewCard(), DataSyncOperation.Create).ConfigureAwait(false);
                }

                // Statistics notifications follow the card notifications and are sent one at a
                // time, in creation order.
                ISyncItem statisticsSyncItem = datastore.syncItemProvider.GetSyncItem<UserReviewCardStatistics>();

                foreach (var statisticsItem in newlyCreatedStatisticsItems)
                {
                    await statisticsSyncItem.NotifyChangeAsync<UserReviewCardStatistics>(userID, statisticsItem.ToUserReviewCardStatistics(), DataSyncOperation.Create).ConfigureAwait(false);
                }

                List<Task<UserReviewCardContextEntity>> reviewCardContextEntityTasks = new List<Task<UserReviewCardContextEntity>>();

                // Every card for the sense, old or new, gets a context for this article and
                // sentence. With Both and no earlier cards, two cards, two statistics rows and two
                // contexts result.
                foreach (var card in cards)
                {
                    reviewCardContextEntityTasks.Add(AddUserReviewCardContextEntityAsync(key, card.CardID, articleCode, entryID, senseID, sentenceID));
                }

                UserReviewCardContextEntity[] contextEntities = await Task.WhenAll(reviewCardContextEntityTasks).ConfigureAwait(false);
                ISyncItem contextSyncItem = datastore.syncItemProvider.GetSyncItem<UserReviewCardContext>();

                // Context notifications are sent last, after the cards they refer to have been
                // announced.
                foreach (var context in contextEntities)
                {
                    await contextSyncItem.NotifyChangeAsync(userID, context.ToUserReviewCardContext(), DataSyncOperation.Create).ConfigureAwait(false);
                }
            }

            /// <summary>
            /// Runs the same statistics filter as GetUserReviewCardsAsync with no ordering, skip 0
            /// and take int.MaxValue, so the count covers every matching card rather than one page.
            /// </summary>
            public async Task<int> GetUserReviewCardCountAsync(string userID
                , DateTimeOffset dueDateGreaterThanOrEqualTo, DateTimeOffset dueDateLessThanOrEqualTo
                , DateTimeOffset lastEncounteredGreaterThanOrEqualTo, DateTimeOffset lastEncounteredLessThanOrEqualTo
                , int qGreaterThanOrEqualTo, int qLessThanOrEqualTo
                , int consecutiveCorrectGreaterThanOrEqualTo, int consecutiveCorrectLessThanOrEqualTo
                , int totalCorrectGreaterThanOrEqualTo, int totalCorrectLessThanOrEqualTo
                , int totalIncorrectGreaterThanOrEqualTo, int totalIncorrectLessThanOrEqualTo
                , bool limitToCardsWithAtLeastOneResponse)
            {
                return (await GetUserReviewCardStatisticsEntitiesAsync(
                    await GetUserReviewCardUserSetKey(userID),
                    dueDateGreaterThanOrEqualTo, dueDateLessThanOrEqualTo,
                    lastEncounteredGreaterThanOrEqualTo, lastEncounteredLessThanOrEqualTo,
                    qGreaterThanOrEqualTo, qLessThanOrEqualTo,
                    consecutiveCorrectGreaterThanOrEqualTo, consecutiveCorrectLessThanOrEqualTo,
                    totalCorrectGreaterThanOrEqualTo, totalCorrectLessThanOrEqualTo,
                    totalIncorrectGreaterThanOrEqualTo, totalIncorrectLessThanOrEqualTo,
                    limitToCardsWithAtLeastOneResponse,
                    UserReviewCardSortOrder.None, 0, int.MaxValue).ConfigureAwait(false)).Count;
            }

            /// <summary>
            /// Builds a page of combined cards. Statistics rows select, order and page the cards,
            /// and each is joined with its card entity and up to three sentence contexts. A card
            /// whose entity is not found in the lookup map is left out.
            /// </summary>
            public async Task<List<UserReviewCardCombined>> GetUserReviewCardsAsync(string userID
                , DateTimeOffset dueDateGreaterThanOrEqualTo, DateTimeOffset dueDateLessThanOrEqualTo
                , DateTimeOffset lastEncounteredGreaterThanOrEqualTo, DateTimeOffset lastEncounteredLessThanOrEqualTo
                , int qGreaterThanOrEqualTo, int qLessThanOrEqualTo
                , int consecutiveCorrectGreaterThanOrEqualTo, int consecutiveCorrectLessThanOrEqualTo
                , int totalCorrectGreaterThanOrEqualTo, int totalCorrectLessThanOrEqualTo
                , int totalIncorrectGreaterThanOrEqualTo, int totalIncorrectLessThanOrEqualTo
                , bool limitToCardsWithAtLeastOneResponse
                , UserReviewCardSortOrder order, int skip, int take)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Generating a user review card study set. UserID: {0}, Due Date " +
                    "Range Start: {1}, Due Date Range End: {2}, Last Encountered Range Start: {3}, Last Encountered " +
                    "Range End: {4}, Min Q: {5}, Max Q: {6}, Min Consecutive Correct: {7}, Max Consecutive Correct: " +
                    "{8}, Min Total Correct: {9}, Max Total Correct: {10}, Min Total Incorrect: {11}, Max Total Incorrect: " +
                    "{12}, Seen Cards Only: {13}, Order: {14}, Skip: {15}, Take: {16}", userID, dueDateGreaterThanOrEqualTo.ToString("o"), dueDateLessThanOrEqualTo.ToString("o"),
                                lastEncounteredGreaterThanOrEqualTo.ToString("o"), lastEncounteredLessThanOrEqualTo.ToString("o"),
                                qGreaterThanOrEqualTo, qLessThanOrEqualTo,
                                consecutiveCorrectGreaterThanOrEqualTo, consecutiveCorrectLessThanOrEqualTo,
                                totalCorrectGreaterThanOrEqualTo, totalCorrectLessThanOrEqualTo,
                                totalIncorrectGreaterThanOrEqualTo, totalIncorrectLessThanOrEqualTo,
                                limitToCardsWithAtLeastOneResponse,
                                order, skip, take);

                UserReviewCardUserSetKey key = await GetUserReviewCardUserSetKey(userID);

                // The null-conditional lets this log line run even when the user has no set key.
                await logger.LogInfoAsync(COMPONENT_NAME, "Retrieved user review card set key: {0}", key?.UserSetKey);

                List<UserReviewCardStatisticsEntity> cards = await GetUserReviewCardStatisticsEntitiesAsync(key, dueDateGreaterThanOrEqualTo, dueDateLessThanOrEqualTo,
                    lastEncounteredGreaterThanOrEqualTo, lastEncounteredLessThanOrEqualTo,
                    qGreaterThanOrEqualTo, qLessThanOrEqualTo,
                    consecutiveCorrectGreaterThanOrEqualTo, consecutiveCorrectLessThanOrEqualTo,
                    totalCorrectGreaterThanOrEqualTo, totalCorrectLessThanOrEqualTo,
                    totalIncorrectGreaterThanOrEqualTo, totalIncorrectLessThanOrEqualTo,
                    limitToCardsWithAtLeastOneResponse,
                    order, skip, take).ConfigureAwait(false);

                // Guards against the query returning more rows than asked for; for example, take
                // 20 with 23 rows keeps the first 20 in query order.
                if (cards.Count > take)
                {
                    cards = cards.Take(take).ToList();
                }

                await logger.LogInfoAsync(COMPONENT_NAME, "Found metadata for {0} matching cards (post-trim).", cards.Count);

                // Caps the contexts fetched per card; the SentenceID filter below can leave fewer.
                int MAX_CONTEXTS_TO_RETURN = 3;
                List<Task<UserReviewCardEntity>> userReviewCardEntityTasks = new List<Task<UserReviewCardEntity>>();
                List<Task<List<UserReviewCardContextEntity>>> reviewCardContextEntityTasks = new List<Task<List<UserReviewCardContextEntity>>>();

                // Both lookups for every card are started before any is awaited, so they run
                // concurrently.
                foreach (var card in cards)
                {
                    userReviewCardEntityTasks.Add(GetUserReviewCardEntityAsync(key, card.CardID));
                    reviewCardContextEntityTasks.Add(GetUserReviewCardContextEntitiesAsync(card.CardID, MAX_CONTEXTS_TO_RETURN));
                }

                Dictionary<string, UserReviewCardEntity> cardsByID = new Dictionary<string, UserReviewCardEntity>();
                Dictionary<string, List<UserReviewCardContextEntity>> contextsByCardID = new Dictionary<string, List<UserReviewCardContextEntity>>();
                List<UserReviewCardContextEntity> allContexts = new List<UserReviewCardContextEntity>();
                Dictionary<string, ArticleSentence> articleSentencesBySentenceID = new Dictionary<string, ArticleSentence>();

                foreach (var task in userReviewCardEntityTasks)
                {
                    UserReviewCardEntity card = await task;
                    // Add throws on a repeated CardID, so the statistics query must return each
                    // card only once.
                    cardsByID.Add(card.CardID, card);
                }

                foreach (var task in reviewCardContextEntityTasks)
                {
                    List<UserReviewCardContextEntity> contexts = await task;
                    // Contexts without a sentence are dropped, which also keeps null out of the
                    // sentence dictionary lookups further down.
                    List<UserReviewCardContextEntity> contextsToReturnForCard = contexts.Where(i => i.SentenceID != null).ToList();

                    if (contextsToReturnForCard.Count > 0)
                    {
                        // The card ID is read from the first context because the task list carries
                        // no card ID. A card whose contexts all lack a sentence gets no entry here
                        // and ends with an empty context list.
                        contextsByCardID.Add(contextsToReturnForCard[0].CardID, contextsToReturnForCard);
                        allContexts.AddRange(contextsToReturnForCard);
                    }
                }

                List<ArticleSentence> allArticleSentencesReferencedByContexts = await GetArticleSentencesForContextsAsync(allContexts);
                // ToDictionary throws if two returned sentences share a SentenceID.
                articleSentencesBySentenceID = allArticleSentencesReferencedByContexts.ToDictionary(i => i.SentenceID);

                await logger.LogInfoAsync(COMPONENT_NAME, "Retrieved card ({0}) and context ({1}) data and prepared to merge it.", cardsByID.Count, contextsByCardID.Count);

                List<UserReviewCardCombined> publicFacingCards = new List<UserReviewCardCombined>();

                // Iterating the statistics list, rather than the dictionaries, keeps the order the
                // query chose.
                foreach (UserReviewCardStatisticsEntity card in cards)
                {
                    string cardID = card.CardID;

                    UserReviewCardEntity metadataAndFacts = null;
                    List<UserReviewCardContextEntity> contexts = null;
                    List<UserReviewCardContext> publicFacingContexts = new List<UserReviewCardContext>();

                    if (cardsByID.TryGetValue(cardID, out metadataAndFacts))
                    {
                        if (contextsByCardID.TryGetValue(cardID, out contexts))
                        {
                            foreach (UserReviewCardContextEntity context in contexts)
                            {
                                // A context whose sentence was not returned still appears, with a
                                // null Expression.
                                string expression = articleSentencesBySentenceID.ContainsKey(context.SentenceID) ? articleSentencesBySentenceID[context.SentenceID].Expression : null;

                                // UserID comes from the caller rather than from the stored context
                                // row.
                                UserReviewCardContext userReviewCardContext = new UserReviewCardContext
                                {
                                    UserID = userID,
                                    CardID = metadataAndFacts.CardID,
                                    ArticleCode = context.ArticleCode,
                                    SentenceID = context.SentenceID,
                                    WhenCreated = context.WhenCreated,
                                    Expression = expression
                                };

                                publicFacingContexts.Add(userReviewCardContext);
                            }
                        }

                        // Combines the card's facts with this card's statistics row.
                        UserReviewCardCombined publicFacingCard = metadataAndFacts.ToUserReviewCardCombined(card);

                        // Always assigned, so a card without contexts carries an empty list rather
                        // than null.
                        publicFacingCard.Contexts = publicFacingContexts;

                        publicFacingCards.Add(publicFacingCard);
                    }
                }

                await logger.LogInfoAsync(COMPONENT_NAME, "Merged card data and randomized cards. Returning {0} cards to the front-end.", publicFacingCards.Count);

                return publicFacingCards;
            }
        }
    }
}
