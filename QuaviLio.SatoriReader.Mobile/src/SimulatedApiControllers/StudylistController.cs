/*
 * Serves simulated studylist API calls inside the app. It matches the path against /api/studylist
 * with up to two optional segments, then picks a handler from the verb and the number of non-blank
 * segments: a page of cards, a card count, a recorded score, new cards, or deletion. ProcessAsync
 * stores the data store, the current user session and the request body in instance fields, and the
 * handlers read those fields, so it has to run before them. Reads go through StudylistUtilities,
 * fed with delegates to data-store methods, and returned cards get per-context audio availability
 * attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.SatoriReader.Mobile.RequestModels;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using static QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using Newtonsoft.Json;
using Constants = QuaviLio.Meltetec.Common.Constants;
using UtilityConstants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    public class StudylistController : ISimulatedApiController
    {
        private static readonly string COMPONENT_NAME = "StudylistController";

        /// <summary>
        /// Group 2 captures the first segment after /api/studylist and group 4 the second; both are
        /// optional. A segment may contain '?', so "/api/studylist/all?skip=0&amp;take=20" yields
        /// group 2 "all?skip=0&amp;take=20" and an empty group 4.
        /// </summary>
        private Regex pathRegex = new Regex(@"/api/studylist(/([^/]+))?(/([^/]+))?$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Splits a segment at its first '?' into a name and a query string, e.g.
        /// "all?skip=0&amp;take=20" gives "all" and "skip=0&amp;take=20"; at least one character
        /// must come before the '?'.
        /// </summary>
        private Regex filterAndQueryStringRegex = new Regex(@"([^?]+)\?(.*)$", RegexOptions.IgnoreCase);
        /// <summary>
        /// Captures a card ID made of hex digits and hyphens and a single-digit q after "?q=", e.g.
        /// "3f-a2?q=4" gives "3f-a2" and "4"; only one digit is captured, so q ranges 0–9.
        /// </summary>
        private Regex cardIDAndQRegex = new Regex(@"([a-f0-9\-]+)\?q=(\d)", RegexOptions.IgnoreCase);

        /// <summary>
        /// The second segment of a two-segment GET must equal this, ignoring case, for the count
        /// handler to succeed.
        /// </summary>
        private const string MODE_COUNT = "count";

        private UserSession UserSession { get; set; }
        private SatoriReaderDataStore DataStore { get; set; }

        /// <summary>
        /// Holds the body of the current ProcessAsync call; only Post reads it.
        /// </summary>
        private string body;

        public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
        {
            // This default result is returned whenever the path, a number, or the verb/segment
            // combination doesn't fit a handled case.
            WebApiResult result = new WebApiResult() { Success = false, Message = "The path was not formatted correctly." };

            var pathMatch = pathRegex.Match(path);
            if (!pathMatch.Success)
            {
                return result;
            }

            // Refreshed on every call so the handlers see the engine's current store and session;
            // a null session makes each handler return the not-logged-in message.
            DataStore = SatoriReaderEngine.Current.DataStore;
            UserSession = SatoriReaderEngine.Current.UserManager.CurrentUserSession;

            this.body = body;

            var query = pathMatch.Groups[2].Value;
            var filter = pathMatch.Groups[4].Value;

            // Counts non-blank segments; with the verb it selects GET 1 for a page, GET 2 for a
            // count, PUT 1 for a score, POST 0 for creation and DELETE 1 for deletion.
            var components = 0;
            if (!string.IsNullOrWhiteSpace(query))
            {
                components++;
            }

            if (!string.IsNullOrWhiteSpace(filter))
            {
                components++;
            }

            // Normalising the verb makes dispatch case-insensitive, so "GET " and "get" behave the
            // same.
            verb = verb.Trim().ToLowerInvariant();
            if (verb == "get")
            {
                if (components == 1)
                {
                    // e.g. /api/studylist/all?skip=0&take=20 
                    var filterAndQueryStringMatch = filterAndQueryStringRegex.Match(query);
                    var studylistFilter = filterAndQueryStringMatch.Groups[1].Value;
                    // Keys are lowercased so "Skip=0&Take=20" is read the same as
                    // "skip=0&take=20".
                    var dict = GetParameterDictionary(filterAndQueryStringMatch.Groups[2].Value, true);

                    // Both skip and take are read with the indexer, so the query string is
                    // expected to carry both keys.
                    var skipString = dict["skip"];
                    var takeString = dict["take"];

                    // Order is optional; an absent or unrecognised value falls back to the
                    // store's order.
                    var orderString = dict.ContainsKey("order") ? dict["order"] : string.Empty;

                    // A non-numeric skip or take returns the malformed-path result instead of
                    // reaching Get.
                    int skip;
                    if (!Int32.TryParse(skipString, out skip))
                    {
                        return result;
                    }

                    int take;
                    if (!Int32.TryParse(takeString, out take))
                    {
                        return result;
                    }

                    var order = EnumUtilities.ParseOrDefault(orderString, UserReviewCardSortOrder.None);

                    return await Get(studylistFilter, skip, take, order);
                }
                else if (components == 2)
                {
                    // e.g. GET /api/studylist/__registered__/count
                    return await Get(query, filter);
                }
            }
            else if (verb == "put")
            {
                if (components == 1)
                {
                    // The query must contain a card ID followed by "?q=" and a digit; otherwise
                    // the PUT falls through to the malformed-path result.
                    if (cardIDAndQRegex.IsMatch(query))
                    {
                        var cardIDAndQMatch = cardIDAndQRegex.Match(query);
                        var cardID = cardIDAndQMatch.Groups[1].Value;

                        var qString = cardIDAndQMatch.Groups[2].Value;

                        int q = 0;
                        // Parsed with the invariant culture; since the regex admits one digit, q
                        // ends up between 0 and 9.
                        if (!Int32.TryParse(qString, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out q))
                        {
                            return result;
                        }

                        return await Put(cardID, q);
                    }
                }
            }
            else if (verb == "post")
            {
                // Creation takes no path segments; all card details come from the JSON body.
                if (components == 0)
                {
                    return await Post();
                }
            }
            else if (verb == "delete")
            {
                if (components == 1)
                {
                    // The single segment is either "all" or a card ID; Delete decides which.
                    return await Delete(query);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns one page of the user's cards. It clamps the paging values, lets
        /// StudylistUtilities filter, order and page them, then attaches audio info to each context
        /// before returning.
        /// </summary>
        public async Task<WebApiResult<List<UserReviewCardCombined>>> Get(string filter, int skip, int take, UserReviewCardSortOrder order)
        {
            WebApiResult<List<UserReviewCardCombined>> result = null;

            if (UserSession == null)
            {
                return new WebApiResult<List<UserReviewCardCombined>>() { Success = false, Message = Constants.Messages.API_USER_NOT_LOGGED_IN };
            }

            await SatoriReaderEngine.Current.Logger.LogInfoAsync(COMPONENT_NAME, "Retrieving review cards with filter: {0}", filter);

            try
            {
                // Normalises paging: skip -5 becomes 0, take -1 becomes the default batch size,
                // take 10000 is cut to the maximum batch size, and take 0 stays 0.
                skip = Math.Max(0, skip);
                take = take < 0 ? StudylistUtilities.DEFAULT_NUMBER_OF_CARDS_PER_BATCH : take;
                take = Math.Min(take, StudylistUtilities.MAX_NUMBER_OF_CARDS_PER_BATCH);

                // The provider wraps the store's count, fetch and preference methods as delegates,
                // so StudylistUtilities reaches storage only through them.
                var dataProvider = new StudylistUtilitiesDataProvider(DataStore.UserReviewCards.GetUserReviewCardCountAsync, DataStore.UserReviewCards.GetUserReviewCardsAsync, DataStore.UserSettings.GetUserPreferenceAsync);
                var studylist = new StudylistUtilities(UserSession, dataProvider);
                var cards = await studylist.GetUserReviewCards(filter, order, skip, take);

                // Updates the cards' contexts in place, so the list returned below already carries
                // the audio info.
                await this.AddContextAudioInfo(cards);

                result = new WebApiResult<List<UserReviewCardCombined>>()
                {
                    Success = true,
                    Result = cards
                };
            }
            catch (Exception e)
            {
                // Any failure is logged with the exception and reported with the generic
                // unexpected-error message.
                await SatoriReaderEngine.Current.Logger.LogErrorAsync(e, COMPONENT_NAME, "Unexpected exception while trying to get cards.");

                result = new WebApiResult<List<UserReviewCardCombined>>()
                {
                    Success = false,
                    Message = Constants.Messages.API_UNEXPECTED_ERROR
                };
            }

            return result;
        }

        /// <summary>
        /// Returns how many cards match the filter; "count" is the only mode accepted. Unlike the
        /// paging Get, an exception here is turned into the generic error without being logged.
        /// </summary>
        public async Task<WebApiResult<int>> Get(string filter, string mode)
        {
            if (UserSession == null)
            {
                return new WebApiResult<int>() { Success = false, Message = Constants.Messages.API_USER_NOT_LOGGED_IN };
            }

            if (mode.ToLowerInvariant() != MODE_COUNT)
            {
                return new WebApiResult<int>() { Success = false, Message = Constants.Messages.API_INVALID_PARAMETER_COMBINATION };
            }

            try
            {
                var dataProvider = new StudylistUtilitiesDataProvider(DataStore.UserReviewCards.GetUserReviewCardCountAsync, DataStore.UserReviewCards.GetUserReviewCardsAsync, DataStore.UserSettings.GetUserPreferenceAsync);
                var studylist = new StudylistUtilities(UserSession, dataProvider);
                int count = await studylist.GetUserReviewCardCount(filter);

                return new WebApiResult<int>()
                {
                    Success = true,
                    Result = count
                };
            }
            catch
            {
                return new WebApiResult<int>() { Success = false, Message = Constants.Messages.API_UNEXPECTED_ERROR };
            }
        }

        /// <summary>
        /// Records a review score q for one card and credits the user's activity score for an
        /// answered question.
        /// </summary>
        public async Task<WebApiResult> Put(string cardID, int q)
        {
            if (UserSession == null)
            {
                return new WebApiResult<List<UserReviewCardCombined>>() { Success = false, Message = Constants.Messages.API_USER_NOT_LOGGED_IN };
            }

            await SatoriReaderEngine.Current.Logger.LogInfoAsync(COMPONENT_NAME, "Updating review card. Card ID: {0}, Q: {1}", cardID, q);

            try
            {
                // The activity increment starts first and is awaited after the card result is
                // written, so the two store writes run concurrently.
                var usageTask = DataStore.UserHistory.IncrementUserActivityScoreAsync(UserSession.UserID, Constants.UsageCredit.QUIZ_QUESTION_ANSWERED);
                await DataStore.UserReviewCards.AddUserReviewCardResultAsync(UserSession.UserID, cardID, q);
                await usageTask;

                return new WebApiResult()
                {
                    Success = true,
                    Message = "Your Q-score of " + q + " has been recorded for card " + cardID + "."
                };
            }
            catch (Exception e)
            {
                await SatoriReaderEngine.Current.Logger.LogErrorAsync(e, COMPONENT_NAME, "Could not record studylist result. Card ID: {0}, Q: {1}", cardID, q);

                return new WebApiResult()
                {
                    Success = false,
                    Message = "Encountered an unexpected exception.",
                    Exception = e
                };
            }
        }

        /// <summary>
        /// Creates review cards from the JSON body. It first makes sure the context sentence is
        /// stored, then reads the user's card-direction preference and adds the cards with it.
        /// </summary>
        public async Task<WebApiResult> Post()
        {
            if (UserSession == null)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = Constants.Messages.API_USER_NOT_LOGGED_IN
                };
            }

            // Deserialisation happens before the try block, so an exception thrown here is not
            // caught or logged by this method.
            AddUserReviewCardRequest details = JsonConvert.DeserializeObject<AddUserReviewCardRequest>(this.body);

            string context = null;
            try
            {
                var usageTask = DataStore.UserHistory.IncrementUserActivityScoreAsync(UserSession.UserID, Constants.UsageCredit.QUIZ_CARD_CREATED);
                // Must finish before the cards are added, so that a card's context sentence is
                // already in the data store.
                await AddOrConfirmPresentArticleSentence(details.ArticleCode, details.SentenceID);

                // The stored preference string falls back to the default direction when it is
                // absent; ParseOrDefault also falls back when the stored value doesn't parse.
                var pref = await DataStore.UserSettings.GetUserPreferenceAsync(UserSession.UserID, Preferences.USER_REVIEW_CARD_CREATION_DIRECTIONS, Defaults.USER_REVIEW_CARD_CREATION_DIRECTIONS.ToString());
                var userReviewCardCreationDirection = EnumUtilities.ParseOrDefault(pref, Defaults.USER_REVIEW_CARD_CREATION_DIRECTIONS);

                await DataStore.UserReviewCards.AddUserReviewCardsAsync(UserSession.UserID, details.EntryID, details.SenseID, details.Expression, details.Definition, details.ArticleCode, details.SentenceID, userReviewCardCreationDirection);
                await usageTask;

                return new WebApiResult()
                {
                    Success = true,
                };
            }
            catch (Exception e)
            {
                // Null-conditional access keeps logging from failing when the body deserialised to
                // null.
                await SatoriReaderEngine.Current.Logger.LogErrorAsync(e, COMPONENT_NAME, "Could not create cards. Parameters: UserID: {0}, EntryID: {1}, SenseID: {2}, Expression:{3}, Definition: {4}, ArticleCode: {5}, SentenceID: {6}, Context: {7}", UserSession?.UserID, details?.EntryID, details?.SenseID, details?.Expression, details?.Definition, details?.ArticleCode, details?.SentenceID, context);

                return new WebApiResult()
                {
                    Success = false,
                    Message = "Unexpectedly could not save studylist item: " + e.Message,
                    Exception = e
                };
            }
        }

        /// <summary>
        /// Deletes every card when the filter is "all" (trimmed, any case); any other value is
        /// passed on as a single card ID.
        /// </summary>
        public async Task<WebApiResult> Delete(string filter)
        {
            if (UserSession == null)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = Constants.Messages.API_USER_NOT_LOGGED_IN
                };
            }

            try
            {
                if (filter != null && filter.Trim().ToLowerInvariant() == "all")
                {
                    await DataStore.UserReviewCards.DeleteAllUserReviewCardsAsync(UserSession.UserID);
                }
                else
                {
                    var editReviewCardID = filter;
                    await DataStore.UserReviewCards.DeleteUserReviewCardAsync(UserSession.UserID, editReviewCardID);
                }

                return new WebApiResult() { Success = true };
            }
            catch (Exception e)
            {
                await SatoriReaderEngine.Current.Logger.LogErrorAsync(e, COMPONENT_NAME, "Could not delete studylist item: {0}", filter);

                return new WebApiResult()
                {
                    Success = false,
                    Message = "Unexpectedly could not delete studylist item: " + e.Message,
                    Exception = e
                };
            }
        }

        /// <summary>
        /// Builds a dictionary from an "a=1&amp;b=2" string: empty pieces between '&amp;' are
        /// dropped, and pieces that don't split into exactly two parts on '=' are skipped, e.g.
        /// "flag" or "a=b=c". Keys and values are trimmed but not URL-decoded. A repeated key such
        /// as "skip=0&amp;skip=1" makes Add throw.
        /// </summary>
        private static Dictionary<string, string> GetParameterDictionary(string queryPathNameValuePairs, bool lowercaseKeys)
        {
            var result = new Dictionary<string, string>();

            var parameterSplitChars = new char[] { '&' };
            var parameters = queryPathNameValuePairs.Split(parameterSplitChars, StringSplitOptions.RemoveEmptyEntries);

            var keyValueSplitChars = new char[] { '=' };
            foreach (var parameter in parameters)
            {
                var kvp = parameter.Split(keyValueSplitChars);
                if (kvp.Length == 2)
                {
                    var key = kvp[0].Trim();
                    var value = kvp[1].Trim();

                    if (lowercaseKeys)
                    {
                        key = key.ToLowerInvariant();
                    }

                    result.Add(key, value);
                }
            }

            return result;
        }

        /// <summary>
        /// Sets Audio on every context of every card. It resolves the context's article instance,
        /// following an audio cross-link to its base instance. A context is marked locally
        /// available only when the audio file exists in the audio directory and the sentence is
        /// stored. Contexts whose instance can't be found keep their Audio unchanged.
        /// </summary>
        private async Task AddContextAudioInfo(IEnumerable<UserReviewCardCombined> cards)
        {
            if (UserSession == null)
            {
                return;
            }

            var engine = SatoriReaderEngine.Current;
            var hierarchy = engine.ArticleHierarchy;

            // The contexts are mutated through the card objects themselves, so the caller's list
            // sees the changes.
            var allContexts = cards.SelectMany(i => i.Contexts);
            foreach (var context in allContexts)
            {
                var instance = await hierarchy.GetArticleInstanceAsync(context.ArticleCode, false);
                if (instance != null)
                {
                    if (instance.IsAudioCrossLinked)
                    {
                        // Only one cross-link hop is followed; if the base instance is missing,
                        // this context is skipped.
                        instance = await hierarchy.GetArticleInstanceAsync(instance.AudioCrossLinkedBaseInstanceCode, false);
                        if (instance == null)
                        {
                            continue;
                        }
                    }

                    var isAccessibleForUser = ArticleVisibilityExtensionMethodsMobile.IsAccessibleForUser(instance, UserSession);
                    var exists = await engine.FileManager.FileExistsAsync(instance.AudioFilename, UtilityConstants.Directories.AUDIO_DIRECTORY_NAME);
                    var sentence = await engine.DataStore.ArticleData.GetArticleSentenceAsync(instance.Code, context.SentenceID, null);

                    // Accessibility comes from the user's session, while local availability needs
                    // both the file and the stored sentence.
                    var audio = new UserReviewCardContextAudio()
                    {
                        IsAccessibleForUser = isAccessibleForUser,
                        IsAvailableLocally = exists && sentence != null
                    };

                    context.Audio = audio;
                }
            }
        }

        // Certain behaviors (specifically, user reading/studying a card in the studylist and then subsequently trying to edit it in Quiz mode)
        // expects that the corresponding ArticleSentence is present in the data store.
        private async Task AddOrConfirmPresentArticleSentence(string articleCode, string sentenceID, bool isRecursiveCall = false)
        {
            // Missing article code or sentence ID means there is no context to store, so the
            // method returns without doing anything.
            if (articleCode == null || sentenceID == null)
            {
                return;
            }

            var persistedArticle = await SatoriReaderEngine.Current.ArticleHierarchy.GetArticleInstanceAsync(articleCode, true);
            if (persistedArticle?.Content == null)
            {
                return;
            }

            // The article's stored JSON content is parsed so that the sentence can be pulled out
            // in ArticleSentence form.
            var persistedArticleObject = JsonConvert.DeserializeObject<Article>(persistedArticle.Content);
            var contextSentence = persistedArticleObject.GetSentenceAsArticleSentence(sentenceID, false);
            if (contextSentence == null)
            {
                return;
            }

            var checkSum = persistedArticle.ContentChecksum;
            // The lookup passes the article's content checksum; a null result (absent, or stored
            // against another checksum) leads to the sentence being written.
            var sentence = await DataStore.ArticleData.GetArticleSentenceAsync(contextSentence.ArticleCode, contextSentence.SentenceID, checkSum);
            if (sentence == null)
            {
                // in the case of a mismatched checkSum, this call will clean up.
                await DataStore.ArticleData.AddOrReplaceArticleSentenceAsync(contextSentence);
            }

            // if the sentence is cross linked from another article then use the same functionality against that article
            if (persistedArticle.IsAudioCrossLinked && !isRecursiveCall)
            {
                // The same sentence ID is looked up in the base article. Passing true stops
                // recursion after one level, so a chain of cross-links is never followed beyond
                // the first base article.
                await AddOrConfirmPresentArticleSentence(persistedArticle.AudioCrossLinkedBaseInstanceCode, sentenceID, true);
            }
        }
    }
}
