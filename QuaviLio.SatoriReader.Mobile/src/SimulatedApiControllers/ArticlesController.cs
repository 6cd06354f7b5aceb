/*
 * Routes simulated requests of the form /api/articles/{code}/{operation} to local handlers that
 * answer from the engine's article hierarchy and data store. ProcessAsync pulls the code and
 * operation out of the path and dispatches on the HTTP verb. GET serves article content or the
 * user's existing study-list item references, PUT records a read-state, difficulty or interest
 * status, and POST accepts feedback. Every handler reads the current user session from the engine
 * at call time, and only content retrieval can succeed without one. Results come back as
 * WebApiResult objects, with payloads serialized to JSON strings where needed.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using Newtonsoft.Json;
using NodaTime.Text;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    public class ArticlesController : ISimulatedApiController
    {
        /// <summary>
        /// The pattern is not anchored, so it matches anywhere in the path, and each group stops at
        /// the next slash. For "/api/articles/n12/content/extra", group 1 is "n12", group 2 is
        /// "content", and the trailing segment is ignored.
        /// </summary>
        private Regex pathRegex = new Regex("/api/articles/([^/]+)/([^/]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// These are operation names as they appear in the second path segment. GET and POST
        /// lowercase that segment before comparing, while PUT compares it as passed in.
        /// </summary>
        private const string OPERATION_TYPE_STATUS = "status";
        private const string OPERATION_TYPE_FEEDBACK = "feedback";
        private const string OPERATION_TYPE_CONTENT = "content";
        private const string OPERATION_TYPE_EXISTING_STUDYLIST_ITEM_REFERENCES = "existing-studylist-item-references";

        /// <summary>
        /// These are status types carried in the Type field of a PUT or POST body, and each handler
        /// lowercases Type before comparing.
        /// </summary>
        private const string STATUS_TYPE_INTEREST = "interest";
        private const string STATUS_TYPE_DIFFICULTY = "difficulty";
        private const string STATUS_TYPE_READ_STATE = "read-state";
        private const string STATUS_TYPE_FEEDBACK = "feedback";

        public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
        {
            // This shared result is returned when the path does not fit the pattern.
            var errorResult = new WebApiResult() { Success = false, Message = "The request was not formed correctly." };

            var match = this.pathRegex.Match(path);

            if (!match.Success)
            {
                return errorResult;
            }

            var code = match.Groups[1].Value;
            var operation = match.Groups[2].Value;

            WebApiResult result = null;

            // The verb is trimmed and lowercased, so " GET " and "get" both reach GetAsync. Any
            // other verb gets a failure result instead of an exception.
            switch (verb.Trim().ToLowerInvariant())
            {
                case "get":
                    result = await this.GetAsync(code, operation);
                    break;

                case "put":
                    result = await this.PutAsync(code, operation, body);
                    break;

                case "post":
                    result = await this.PostAsync(code, operation, body);
                    break;

                default:
                    result = new WebApiResult<string>() { Success = false, Message = "The specified operation is not supported." };
                    break;
            }

            return result;
        }

        /// <summary>
        /// The operation is validated first, then checked per operation in the switch, and the
        /// result is produced after it. Unrecognized operations return before any data is loaded.
        /// </summary>
        public async Task<WebApiResult> GetAsync(string code, string operation)
        {
            // The blank check runs before trimming, so a null operation never reaches Trim.
            if (string.IsNullOrWhiteSpace(operation))
            {
                return new WebApiResult() { Success = false, Message = "No operation type specified." };
            }

            // Normalizing here makes "Content" and " content " select the same branch.
            code = code.Trim().ToLowerInvariant();
            operation = operation.Trim().ToLowerInvariant();

            var engine = SatoriReaderEngine.Current;
            // Session may be null here; a logged-out caller gets content only where the access
            // check lets a null session pass, and downloads it without a token.
            var session = engine.UserManager?.CurrentUserSession;

            ArticleInstance articleInstance = null;

            switch (operation)
            {
                case OPERATION_TYPE_CONTENT:
                    // This first lookup only serves the access check. The content itself is
                    // fetched again after the switch.
                    articleInstance = await SatoriReaderEngine.Current.ArticleHierarchy.GetArticleInstanceAsync(code);

                    // A null session is passed through, so whether a logged-out caller may read
                    // this article is decided entirely by the visibility check.
                    if (!ArticleVisibilityExtensionMethodsMobile.IsAccessibleForUser(articleInstance, session))
                    {
                        return new WebApiResult()
                        {
                            Success = false,
                            Message = "You do not have permission to download this resource."
                        };
                    }

                    break;

                case OPERATION_TYPE_EXISTING_STUDYLIST_ITEM_REFERENCES:
                    // Review-card references are per user, so a session is required.
                    if (session == null)
                    {
                        return new WebApiResult()
                        {
                            Success = false,
                            Message = "You are not logged in, or you don't have the correct permissions to perform this action."
                        };
                    }

                    // The content must be populated before it is parsed below. A null Content
                    // stops the request here instead of failing inside the deserializer.
                    articleInstance = await SatoriReaderEngine.Current.ArticleHierarchy.GetArticleInstanceAsync(code, true);
                    if (articleInstance.Content == null)
                    {
                        return new WebApiResult()
                        {
                            Success = false,
                            Message = "The content was unexpectedly not available."
                        };
                    }
                    break;

                default:
                    return new WebApiResult()
                    {
                        Success = false,
                        Message = "Unrecognized operation type."
                    };
            }

            // The content is fetched a second time with the extra flags and the session token,
            // which is null when no one is logged in. The raw content string is returned unchanged
            // as Result.
            if (operation == OPERATION_TYPE_CONTENT)
            {
                // Download content if not present
                articleInstance = await SatoriReaderEngine.Current.ArticleHierarchy
                    .GetArticleInstanceAsync(code, true, true, true, session?.Token);

                return new WebApiResult<string>()
                {
                    Success = true,
                    Message = "Successfuly retrieved resource.",
                    Result = articleInstance.Content
                };
            }
            else if (operation == OPERATION_TYPE_EXISTING_STUDYLIST_ITEM_REFERENCES)
            {
                // Parse the article content
                var article = JsonConvert.DeserializeObject<Article>(articleInstance.Content);

                // The article's dictionary entries, together with the user ID and instance code,
                // are handed to the review-card store, which reports which of them already exist
                // for this user.
                var entries = article.GetArticleDictionaryEntries();

                var existingItemReferences = await engine.DataStore.UserReviewCards.GetUserReviewCardExistingItemReferencesAsync
                    (
                    session.UserID,
                    articleInstance.Code,
                    entries
                    );

                // The references are serialized with the global JSON settings (argument false), so
                // the caller receives a JSON string in Result.
                string result = JsonConvert.SerializeObject(existingItemReferences, SerializationUtilities.GetGlobalJsonSettings(false));

                return new WebApiResult<string>()
                {
                    Success = true,
                    Message = "Successfuly retrieved existing studylist item references.",
                    Result = result
                };
            }

            return null;
        }

        public async Task<WebApiResult> PutAsync(string code, string operation, string body)
        {
            // Every status update is stored against the user ID, so an absent session ends the
            // request first.
            var session = SatoriReaderEngine.Current.UserManager.CurrentUserSession;

            if (session == null)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "You are not logged in, or you don't have the correct permissions to perform this action."
                };
            }

            // Only "status" is accepted, matched exactly as passed in.
            if (operation != OPERATION_TYPE_STATUS)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "Unrecognized operation type."
                };
            }

            try
            {
                // A null body, a missing Type or malformed JSON throws here or at the lowercase
                // calls below. All of these land in the catch, which returns a failure with no
                // message.
                var payload = JsonConvert.DeserializeObject<ArticleStatusUpdatePayload>(body);

                var statusType = payload.Type;
                var value = payload.Value;

                var success = false;

                // Each branch parses Value as an invariant-culture integer and fills exactly one
                // of the three status slots, leaving the others null. For example,
                // {"Type":"Difficulty","Value":"3"} matches after lowercasing and stores
                // difficulty 3 with interest and read state null.
                if (statusType.ToLowerInvariant() == STATUS_TYPE_READ_STATE)
                {
                    int readState = 0;
                    if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out readState))
                    {
                        await SatoriReaderEngine.Current.DataStore.UserHistory.UpdateUserArticleStatusAsync
                            (session.UserID, code, null, null, (ArticleReadState)readState);

                        success = true;
                    }
                }
                else if (statusType.ToLowerInvariant() == STATUS_TYPE_DIFFICULTY)
                {
                    int difficulty = 0;
                    if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out difficulty))
                    {
                        await SatoriReaderEngine.Current.DataStore.UserHistory.UpdateUserArticleStatusAsync
                            (session.UserID, code, difficulty, null, null);

                        success = true;
                    }
                }
                else if (statusType.ToLowerInvariant() == STATUS_TYPE_INTEREST)
                {
                    int interest = 0;

                    if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out interest))
                    {
                        await SatoriReaderEngine.Current.DataStore.UserHistory.UpdateUserArticleStatusAsync
                            (session.UserID, code, null, interest, null);

                        success = true;
                    }
                }
                else
                {
                    // Unknown types return a message, while parse failures fall through with
                    // success still false.
                    return new WebApiResult()
                    {
                        Success = false,
                        Message = "Unrecognized status type."
                    };
                }

                if (success)
                {
                    return new WebApiResult()
                    {
                        Success = true
                    };
                }

                // This line is reached only when Value failed to parse. Throwing routes it to the
                // same message-less failure as a malformed body.
                throw new System.Exception();
            }
            catch
            {
                return new WebApiResult() { Success = false };
            }
        }

        public async Task<WebApiResult> PostAsync(string code, string operation, string body)
        {
            // This completes at once, which lets the method stay async while the rest runs
            // synchronously.
            await Task.CompletedTask;

            var session = SatoriReaderEngine.Current.UserManager.CurrentUserSession;

            if (session == null)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "You are not logged in, or you don't have the correct permissions to perform this action."
                };
            }

            // The operation is lowercased here, so "Feedback" is accepted.
            if (operation.ToLowerInvariant() != OPERATION_TYPE_FEEDBACK)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "Unrecognized operation type."
                };
            }

            try
            {
                var payload = JsonConvert.DeserializeObject<ArticleStatusUpdatePayload>(body);

                var statusType = payload.Type;
                var value = payload.Value;

                // The outcome depends only on the Type field, and "feedback" in any letter case
                // yields success.
                if (statusType.ToLowerInvariant() == STATUS_TYPE_FEEDBACK)
                {
                    return new WebApiResult()
                    {
                        Success = true,
                        Message = "Successfully sent feedback. Thank you!"
                    };
                }
                else
                {
                    return new WebApiResult()
                    {
                        Success = false,
                        Message = "Unrecognized operation type."
                    };
                }
            }
            catch(Exception)
            {
                return new WebApiResult() { Success = false };
            }
        }

        #region Nested classes

        /// <summary>
        /// This is the shared body shape for PUT status updates and POST feedback. Value stays a
        /// string and is parsed per status type.
        /// </summary>
        private class ArticleStatusUpdatePayload
        {
            public string Type { get; set; }

            public string Value { get; set; }
        }

        #endregion
    }
}
