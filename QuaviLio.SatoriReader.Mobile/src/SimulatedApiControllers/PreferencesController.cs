/*
 * Handles preference reads and writes for a simulated web API. It parses paths of the form
 * /api/preferences/{category}/{value}/{second} and routes on the verb and on how many segments are
 * present. ProcessAsync stores the data store, the current user session and the request body in
 * fields, and each Get and Put overload reads those fields, so they rely on ProcessAsync having
 * run first on the same instance. GET returns one stored user preference or the full known-kanji
 * string. PUT checks the value for its category and stores it as a per-user setting or a device
 * setting, edits favorite series and bookmarks, or reads JSON from the body for custom and
 * imported known kanji. Most failures come back as a WebApiResult with Success false and a message
 * instead of as an exception.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Import;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using static QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace QuaviLio.SatoriReader.Mobile.SimulatedApiControllers
{
    /// <summary>
    /// One instance keeps per-request state in fields (body, UserSession, DataStore), so
    /// ProcessAsync must set that state before any handler runs, and two requests running at once
    /// on the same instance would share it.
    /// </summary>
    public class PreferencesController : ISimulatedApiController
    {
        /// <summary>
        /// Category names are compared against the lower-cased first path segment, so every value
        /// here has to stay lower case to ever match.
        /// </summary>
        const string CATEGORY_ARTICLE_FURIGANA = "article-furigana";
        const string CATEGORY_ARTICLE_KANJI = "article-kanji";
        const string CATEGORY_ARTICLE_SPACE = "article-spaces";
        const string CATEGORY_KNOWN_KANJI = "known-kanji";
        const string CATEGORY_DEVICE_THEME_NAME = "device-theme-name";
        const string CATEGORY_LOCAL_TIMEZONE_ID = "local-timezone-id";
        const string CATEGORY_SECOND_INTERVAL = "second-interval";
        const string CATEGORY_EASY_BONUS_FACTOR = "easy-bonus-factor";
        const string CATEGORY_SRS_KEYBOARD_SHORTCUTS = "srs-keyboard-shortcuts";
        const string CATEGORY_USER_REVIEW_CARD_CREATION_DIRECTIONS = "user-review-card-creation-directions";
        const string CATEGORY_USER_REVIEW_CARD_TARGET_ACTIVE_INTENSIVE_NUMBER_OF_CARDS = "user-review-card-target-active-intensive-number-of-cards";
        const string CATEGORY_USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD = "user-review-card-maintenance-consecutive-correct-threshold";
        const string CATEGORY_USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD = "user-review-card-learned-consecutive-correct-threshold";
        const string CATEGORY_DISQUS_ACCOUNT = "disqus-account";
        const string CATEGORY_DISQUS_EMAIL_ADDRESS = "disqus-email-address";
        const string CATEGORY_DISCUSSION_DISPLAY_NAME = "discussion-display-name";
        const string CATEGORY_DISCUSSION_ICON = "discussion-icon";
        const string CATEGORY_WELCOME_TOUR_CURRENT_STEP = "welcome-tour-current-step";
        const string CATEGORY_CUSTOM_KNOWN_KANJI = "custom-known-kanji";
        const string CATEGORY_KANJI_IMPORT_SETTINGS = "kanji-import-settings";
        const string CATEGORY_FAVORITE_SERIES = "favorite-series";
        const string CATEGORY_BOOKMARKED_ARTICLES = "bookmarked-articles";
        const string CATEGORY_COMMUNICATION_SETTING = "communication";
        const string CATEGORY_AUDIO_DOWNLOAD_TERMS_AGREED = "audio-download-terms-agreed";
        const string CATEGORY_DEVICE_DOWNLOAD_SETTING = "device-download-setting";
        const string CATEGORY_DEVICE_OPTIONAL_FILE_PURGE_REQUESTED = "device-optional-file-purge-requested";
        const string CATEGORY_DEVICE_SHOW_WELCOME_TOUR = "show-welcome-tour";
        const string CATEGORY_DEVICE_LOGGING_LEVEL = "logging-level";
        const string CATEGORY_NEVER_REQUEST_FEEDBACK = "never-request-feedback";

        /// <summary>
        /// Subcategory values are compared against the lower-cased second segment in Get(category,
        /// value).
        /// </summary>
        const string SUBCATEGORY_KNOWN_KANJI_CUSTOM = "custom";
        const string SUBCATEGORY_KNOWN_KANJI_ALL = "all";

        /// <summary>
        /// Operation names for three-segment PUTs; the operation segment is trimmed and lower-cased
        /// before it is compared, so "ADD" and " add " both match OPERATION_ADD.
        /// </summary>
        const string OPERATION_ADD = "add";
        const string OPERATION_REMOVE = "remove";


        /// <summary>
        /// Compared against the name property of each entry in the import body's sources array;
        /// entries whose name matches none of these three are skipped without error.
        /// </summary>
        const string IMPORT_SOURCE_WANIKANI = "wanikani";
        const string IMPORT_SOURCE_KANSHUDO = "kanshudo";
        const string IMPORT_SOURCE_NATIVSHARK = "nativshark";

        /// <summary>
        /// Raw request body captured by ProcessAsync; only the JSON-reading handlers reached
        /// through Put(category) parse it.
        /// </summary>
        string body;

        /// <summary>
        /// Example: "/api/preferences/known-kanji/all" matches with group 1 = "known-kanji", group
        /// 3 = "all" and group 5 empty. The count is therefore 2, and a GET goes to Get(category,
        /// value).
        /// </summary>
        public async Task<WebApiResult> ProcessAsync(string verb, string path, string body)
        {
            // Doubles as the fallback reply: a bad path, an unsupported verb or an unsupported
            // segment count all return this same message.
            WebApiResult result = new WebApiResult()
            {
                Success = false,
                Message = "The path was not formatted correctly.",
            };

            // The pattern is anchored at the end only, so any prefix before /api/preferences is
            // accepted, and a path with more than three segments after it does not match.
            Match m = pathRegex.Match(path);
            if (!m.Success)
            {
                return result;
            }

            // These assignments must come before dispatch, because every handler reads UserSession
            // and DataStore instead of taking them as arguments.
            DataStore = Engine.SatoriReaderEngine.Current.DataStore;
            UserSession = Engine.SatoriReaderEngine.Current.UserManager.CurrentUserSession;
            this.body = body;

            // Groups 3 and 5 contain only the segment text; groups 2 and 4 contain the text with
            // its leading slash and are not used.
            var category = m.Groups[1].Value;
            var value = m.Groups[3].Value;
            var secondValue = m.Groups[5].Value;

            // Starts at 1 because the category segment is always present after a successful match;
            // each non-blank extra segment adds one, giving 1 to 3.
            int optionalParameterCount = 1;

            if (!string.IsNullOrWhiteSpace(value))
            {
                optionalParameterCount++;
            }

            if (!string.IsNullOrWhiteSpace(secondValue))
            {
                optionalParameterCount++;
            }

            // Normalising the verb makes "GET", " Get " and "get" equivalent; it would throw if
            // verb were null.
            verb = verb.Trim().ToLowerInvariant();

            if (verb == "get")
            {
                // GET supports only one or two segments; a three-segment GET drops through to the
                // PUT check and then to the generic path error.
                if (optionalParameterCount == 1)
                {
                    return await Get(category);
                }
                else if (optionalParameterCount == 2)
                {
                    return await Get(category, value);
                }
            }

            if (verb == "put")
            {
                if (optionalParameterCount == 1)
                {
                    // PUT has a separate overload for each of the three segment counts; each one
                    // gives its own meaning to the extra segments.
                    return await Put(category);
                }
                else if (optionalParameterCount == 2)
                {
                    return await Put(category, value);
                }
                else if (optionalParameterCount == 3)
                {
                    return await Put(category, value, secondValue);
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a category to a stored preference name and its default from Defaults, then reads
        /// the preference for the logged-in user. Only the five categories in the switch are
        /// readable this way; any other category, including ones that Put accepts, returns the
        /// unrecognized-name message.
        /// </summary>
        public async Task<WebApiResult<string>> Get(string category)
        {
            if (UserSession == null)
            {
                return new WebApiResult<string>()
                {
                    Success = false,
                    Message = Messages.API_USER_NOT_LOGGED_IN
                };
            }

            string preferenceName;
            string preferenceValue;

            // Each case fills both preferenceName and preferenceValue, so the store lookup below
            // always receives a name and a default; the default case returns before the lookup.
            switch (category.ToLowerInvariant())
            {
                case CATEGORY_ARTICLE_KANJI:
                    preferenceValue = Defaults.ARTICLE_KANJI_SETTING_USER_LOGGED_IN.ToString();
                    preferenceName = Preferences.ARTICLE_KANJI_SETTING;
                    break;
                case CATEGORY_ARTICLE_FURIGANA:
                    preferenceValue = Defaults.ARTICLE_FURIGANA_SETTING_USER_LOGGED_IN.ToString();
                    preferenceName = Preferences.ARTICLE_FURIGANA_SETTING;
                    break;
                case CATEGORY_ARTICLE_SPACE:
                    preferenceValue = Defaults.ARTICLE_SPACES_SETTING_USER_LOGGED_IN.ToString();
                    preferenceName = Preferences.ARTICLE_SPACES_SETTING;
                    break;
                case CATEGORY_KNOWN_KANJI:
                    preferenceValue = Defaults.KNOWN_KANJI_SET_NAME_SETTING.ToString();
                    preferenceName = Preferences.KNOWN_KANJI_SET_NAME_SETTING;
                    break;
                case CATEGORY_AUDIO_DOWNLOAD_TERMS_AGREED:
                    preferenceValue = Defaults.AUDIO_DOWNLOAD_TERMS_AGREED.ToString();
                    preferenceName = Preferences.AUDIO_DOWNLOAD_TERMS_AGREED;
                    break;
                default:
                    return new WebApiResult<string>()
                    {
                        Success = false,
                        Message = Messages.API_UNRECOGNIZED_PREFERENCE_NAME
                    };
            }

            // The default string is passed together with the name; the Result is whatever string
            // the store returns.
            var preference = await DataStore.UserSettings.GetUserPreferenceAsync(UserSession.UserID, preferenceName, preferenceValue);

            return new WebApiResult<string>()
            {
                Success = true,
                Result = preference,
            };
        }

        /// <summary>
        /// The only two-segment GET understood is known-kanji/all, matched case-insensitively. Any
        /// other pair returns the invalid-combination message.
        /// </summary>
        public async Task<WebApiResult<string>> Get(string category, string value)
        {
            if (UserSession == null)
            {
                return new WebApiResult<string>()
                {
                    Success = false,
                    Message = Messages.API_USER_NOT_LOGGED_IN
                };
            }

            if (category.ToLowerInvariant() == CATEGORY_KNOWN_KANJI && value.ToLowerInvariant() == SUBCATEGORY_KNOWN_KANJI_ALL)
            {
                bool success = false;
                string known = "";
                string message = null;

                try
                {
                    // If the store call throws, the catch still returns a usable kanji string
                    // built from the default named set. Success is then false, so callers can tell
                    // the reply is a substitute and not the user's data.
                    known = await DataStore.UserSettings.GetKnownKanjiAsync(UserSession.UserID);
                    success = true;
                }
                catch
                {
                    known = KanjiUtilities.GetKanjiByNamedSet(Defaults.KNOWN_KANJI_SET_NAME_SETTING);
                    success = false;
                    message = "Could not get known kanji. Using default set.";
                }

                return new WebApiResult<string>()
                {
                    Success = success,
                    Result = known,
                    Message = message
                };
            }

            return new WebApiResult<string>()
            {
                Success = false,
                Message = Messages.API_INVALID_PARAMETER_COMBINATION
            };
        }

        /// <summary>
        /// One-segment PUTs carry their payload in the request body rather than in the path, so
        /// only the two categories that read body are routed here.
        /// </summary>
        public async Task<WebApiResult<string>> Put(string category)
        {
            if (UserSession == null)
            {
                return new WebApiResult<string>()
                {
                    Success = false,
                    Message = Messages.API_USER_NOT_LOGGED_IN
                };
            }

            switch (category.ToLowerInvariant())
            {
                case CATEGORY_CUSTOM_KNOWN_KANJI:
                    return await SetCustomKanjiKnowledgeAsync();
                case CATEGORY_KANJI_IMPORT_SETTINGS:
                    return await ImportCustomKanjiKnowledgeAsync();
                default:
                    return new WebApiResult<string>()
                    {
                        Success = false,
                        Message = Messages.API_UNRECOGNIZED_PREFERENCE_NAME
                    };
            }
        }

        /// <summary>
        /// Two-segment PUT: checks value according to the category and stores it. Enum categories
        /// parse case-insensitively and store the enum's own ToString form, so "FOO" and "foo" both
        /// end up saved under the member's declared spelling.
        /// </summary>
        public async Task<WebApiResult> Put(string category, string value)
        {
            if (UserSession == null)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = Messages.API_USER_NOT_LOGGED_IN
                };
            }

            // Returned when the category matches no case; invalidValueResult is returned when the
            // category is known but the value fails parsing or a fixed check.
            var result = new WebApiResult()
            {
                Success = false,
                Message = Messages.API_UNRECOGNIZED_PREFERENCE_NAME
            };

            var invalidValueResult = new WebApiResult()
            {
                Success = false,
                Message = Messages.API_UNRECOGNIZED_PREFERENCE_VALUE
            };

            switch (category.ToLowerInvariant())
            {
                case CATEGORY_ARTICLE_FURIGANA:
                    ArticleFuriganaSetting furiganaSetting = new ArticleFuriganaSetting();
                    if (!Enum.TryParse(value, true, out furiganaSetting))
                    {
                        return invalidValueResult;
                    }
                    else
                    {
                        return await SetUserSettingAsync(UserSession.UserID, Preferences.ARTICLE_FURIGANA_SETTING, furiganaSetting.ToString(), "Successfully updated default furigana display settings.");
                    }
                case CATEGORY_ARTICLE_KANJI:
                    ArticleKanjiSetting kanjiSetting = new ArticleKanjiSetting();
                    if (!Enum.TryParse(value, true, out kanjiSetting))
                    {
                        return invalidValueResult;
                    }
                    else
                    {
                        return await SetUserSettingAsync(UserSession.UserID, Preferences.ARTICLE_KANJI_SETTING, kanjiSetting.ToString(), "Successfully updated default kanji display settings.");
                    }
                case CATEGORY_ARTICLE_SPACE:
                    ArticleSpacesSetting spaceSetting = new ArticleSpacesSetting();
                    if (!Enum.TryParse(value, true, out spaceSetting))
                    {
                        return invalidValueResult;
                    }
                    else
                    {
                        return await SetUserSettingAsync(UserSession.UserID, Preferences.ARTICLE_SPACES_SETTING, spaceSetting.ToString(), "Successfully updated default space settings.");
                    }
                case CATEGORY_KNOWN_KANJI:
                    var knownKanjiSetting = KanjiNamedSet.NotSet;
                    if (!Enum.TryParse(value, true, out knownKanjiSetting))
                    {
                        return invalidValueResult;
                    }
                    else
                    {
                        return await SetUserSettingAsync(UserSession.UserID, Preferences.KNOWN_KANJI_SET_NAME_SETTING, knownKanjiSetting.ToString(), "Successfully updated known kanji settings.");
                    }
                case CATEGORY_DEVICE_THEME_NAME:
                    if (!Enum.TryParse(value, true, out Theme theme))
                    {
                        return invalidValueResult;
                    }
                    else
                    {
                        // The theme is stored as a device setting whose name is built from a
                        // format string and the user ID, so each user on a device gets their own
                        // theme entry.
                        string deviceThemePreferenceName = string.Format(Mobile.Engine.Utilities.Constants.Preferences.DEVICE_THEME_FOR_USER_ID_FORMAT_STRING, UserSession?.UserID);
                        return await SetDeviceSettingAsync(deviceThemePreferenceName, theme.ToString(), "Successfully updated configured theme.");
                    }
                case CATEGORY_USER_REVIEW_CARD_CREATION_DIRECTIONS:
                    UserReviewCardCreationDirections directions = new UserReviewCardCreationDirections();
                    if (!Enum.TryParse(value, true, out directions))
                    {
                        return invalidValueResult;
                    }
                    else
                    {
                        return await SetUserSettingAsync(UserSession.UserID, Preferences.USER_REVIEW_CARD_CREATION_DIRECTIONS, directions.ToString(), "Successfully updated review card creation settings.");
                    }
                case CATEGORY_USER_REVIEW_CARD_TARGET_ACTIVE_INTENSIVE_NUMBER_OF_CARDS:
                    int targetActiveIntensive = 0;

                    // Parsing that fails returns the generic invalid-value reply, while a number
                    // outside the MIN and MAX bounds from Defaults gets a message naming those
                    // bounds; both bounds are inclusive.
                    if(!int.TryParse(value, out targetActiveIntensive))
                    {
                        return invalidValueResult;
                    }

                    if (targetActiveIntensive < Defaults.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS_MIN || targetActiveIntensive > Defaults.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS_MAX)
                    {
                        return new WebApiResult
                        {
                            Success = false,
                            Message = $"Please select a value between {Defaults.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS_MIN} and {Defaults.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS_MAX} for your target active intensive number of cards."
                        };
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS, targetActiveIntensive.ToString(), "Successfully target active intensive number of cards.");

                case CATEGORY_USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD:
                    int maintenanceThreshold = 0;

                    // Same two-stage check as the active-intensive target: a parse failure gives
                    // the generic reply, and a parsed value outside the inclusive Defaults bounds
                    // gives a message naming those bounds.
                    if (!int.TryParse(value, out maintenanceThreshold))
                    {
                        return invalidValueResult;
                    }

                    if (maintenanceThreshold < Defaults.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD_MIN || maintenanceThreshold > Defaults.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD_MAX)
                    {
                        return new WebApiResult
                        {
                            Success = false,
                            Message = $"Please select a value between {Defaults.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD_MIN} and {Defaults.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD_MAX} for your maintenance consecutive correct threshold."
                        };
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD, maintenanceThreshold.ToString(), "Successfully maintenance consecutive correct threshold for review cards.");
                case CATEGORY_USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD:
                    int learnedThreshold = 0;

                    // Same pattern again, using the learned-threshold MIN and MAX from Defaults.
                    if (!int.TryParse(value, out learnedThreshold))
                    {
                        return invalidValueResult;
                    }

                    if (learnedThreshold < Defaults.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD_MIN || learnedThreshold > Defaults.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD_MAX)
                    {
                        return new WebApiResult
                        {
                            Success = false,
                            Message = $"Please select a value between {Defaults.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD_MIN} and {Defaults.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD_MAX} for your learned consecutive correct threshold."
                        };
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD, learnedThreshold.ToString(), "Successfully learned consecutive correct threshold for review cards.");
                case CATEGORY_LOCAL_TIMEZONE_ID:
                    // Null, empty or whitespace-only values are rejected before the replacement
                    // below.
                    if (value == null || value.Trim().Length == 0)
                    {
                        return invalidValueResult;
                    }

                    // The path regex forbids '/' inside a segment, so clients send '~' in its
                    // place; for example "Asia~Tokyo" is stored as "Asia/Tokyo". The ID itself is
                    // not checked against any timezone list.
                    string timezone = value.Replace("~", "/");

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.LOCAL_TIMEZONE_ID_SETTING, timezone, "Successfully updated local timezone setting.");
                case CATEGORY_SECOND_INTERVAL:
                    int secondInterval = 0;

                    // Parsed with the invariant culture and accepted only from 2 to 8 inclusive;
                    // "9" or "1" are rejected with the generic invalid-value reply.
                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out secondInterval) || secondInterval < 2 || secondInterval > 8)
                    {
                        return invalidValueResult;
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.SECOND_INTERVAL_SETTING, secondInterval.ToString(), "Successfully updated second interval setting.");
                case CATEGORY_EASY_BONUS_FACTOR:
                    double easyBonus = 0;

                    // Checked against 1.0 to 1.8 inclusive before rounding, then stored with one
                    // decimal using the invariant culture. For example "1.44" passes and is saved
                    // as "1.4", while "1.84" is rejected even though it would round to 1.8.
                    if (!double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out easyBonus) || easyBonus < 1.0 || easyBonus > 1.8)
                    {
                        return invalidValueResult;
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.EASY_BONUS_FACTOR_SETTING, easyBonus.ToString("F1", CultureInfo.InvariantCulture), "Successfully updated easy bonus factor setting.");
                case CATEGORY_SRS_KEYBOARD_SHORTCUTS:
                    SrsKeyboardShortcutsSetting keyboardShortcutsSetting = new SrsKeyboardShortcutsSetting();

                    if (!Enum.TryParse(value, true, out keyboardShortcutsSetting))
                    {
                        return invalidValueResult;
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.SRS_KEYBOARD_SHORTCUTS_SETTING, keyboardShortcutsSetting.ToString(), "Successfully updated SRS keyboard shortcuts setting.");
                case CATEGORY_COMMUNICATION_SETTING:
                    if (value == null || value.Trim().Length == 0)
                    {
                        return invalidValueResult;
                    }

                    // The check uses a trimmed, lower-cased copy, but the string handed to the
                    // store below is the original value as received.
                    string communicationPreference = value.Trim().ToLowerInvariant();

                    if (communicationPreference != "normal" && communicationPreference != "minimum")
                    {
                        return invalidValueResult;
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.COMMUNICATION_SETTING, value, "Successfully updated communication setting.");
                case CATEGORY_DISQUS_ACCOUNT:
                    DisqusAccountSetting disqusAccountSetting = new DisqusAccountSetting();

                    if (!Enum.TryParse(value, true, out disqusAccountSetting))
                    {
                        return invalidValueResult;
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.DISQUS_ACCOUNT_SETTING, disqusAccountSetting.ToString(), "Successfully updated Disqus account setting.");
                case CATEGORY_DISQUS_EMAIL_ADDRESS:
                    bool preferenceValueAsBool = false;
                    // bool.TryParse accepts "true" or "false" in any letter case; the stored form
                    // is the bool's ToString, "True" or "False".
                    if(!bool.TryParse(value, out bool parsedBool))
                    {
                        return invalidValueResult;
                    }
                    else
                    {
                        preferenceValueAsBool = parsedBool;
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.DISQUS_SHARE_EMAIL_ADDRESS, preferenceValueAsBool.ToString(), "Successfully updated Disqus email setting.");
                case CATEGORY_DISCUSSION_DISPLAY_NAME:
                    // The segment is URL-decoded first, so encoded characters are also caught by
                    // the removals below. For example "a%3Cb%3E" decodes to "a<b>" and is stored
                    // as "ab". An empty result is still stored.
                    if (value == null) value = "";
                    value = HttpUtility.UrlDecode(value);
                    value = value.Replace("<", "");
                    value = value.Replace(">", "");
                    value = value.Replace("&", "");
                    value = value.Replace("\"", "");

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.DISCUSSION_DISPLAY_NAME, value.Trim(), "Successfully updated discussion display name setting.");
                case CATEGORY_DISCUSSION_ICON:
                    // Only emptiness is checked; any other non-blank text is trimmed and stored as
                    // the icon setting.
                    if (value == null || value.Trim().Length == 0)
                    {
                        return invalidValueResult;
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.DISCUSSION_ICON_SETTING, value.Trim(), "Successfully updated discussion icon setting.");
                case CATEGORY_WELCOME_TOUR_CURRENT_STEP:
                    int currentStep = Defaults.WELCOME_TOUR_NOT_STARTED_STEP_INDEX;

                    // The lower bound is the not-started index from Defaults and the upper bound
                    // is 99999, both inclusive; a parse failure or an out-of-range value gives the
                    // generic invalid-value reply.
                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out currentStep) || currentStep < Defaults.WELCOME_TOUR_NOT_STARTED_STEP_INDEX || currentStep > 99999)
                    {
                        return invalidValueResult;
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.WELCOME_TOUR_CURRENT_STEP_INDEX_SETTING, currentStep.ToString(), "Successfully updated current welcome tour step.");
                case CATEGORY_AUDIO_DOWNLOAD_TERMS_AGREED:
                    bool audioDownloadAgreementValueAsBool = false;
                    // Same true/false parsing as the other boolean settings, stored as "True" or
                    // "False".
                    if (!bool.TryParse(value, out bool parsedAudioAgreementBool))
                    {
                        return invalidValueResult;
                    }
                    else
                    {
                        audioDownloadAgreementValueAsBool = parsedAudioAgreementBool;
                    }
                        
                    return await SetUserSettingAsync(UserSession.UserID, Preferences.AUDIO_DOWNLOAD_TERMS_AGREED, audioDownloadAgreementValueAsBool.ToString(), "Successfully updated audio download terms agreement setting.");
                case CATEGORY_NEVER_REQUEST_FEEDBACK:
                    bool neverRequestFeedbackValueAsBool = false;
                    // Parsed and stored the same way as the other boolean user settings.
                    if (!bool.TryParse(value, out bool parsedNeverRequestFeedbackValueAsBool))
                    {
                        return invalidValueResult;
                    }
                    else
                    {
                        neverRequestFeedbackValueAsBool = parsedNeverRequestFeedbackValueAsBool;
                    }

                    return await SetUserSettingAsync(UserSession.UserID, Preferences.NEVER_REQUEST_FEEDBACK, neverRequestFeedbackValueAsBool.ToString(), "Successfully updated feedback setting.");
                // This and the three cases after it write device settings through
                // SetDeviceSettingAsync, not per-user settings.
                case CATEGORY_DEVICE_DOWNLOAD_SETTING:
                    DeviceDownloadSetting contentDownloadSetting = new DeviceDownloadSetting();

                    if (!Enum.TryParse(value, true, out contentDownloadSetting))
                    {
                        return invalidValueResult;
                    }

                    return await SetDeviceSettingAsync(Mobile.Engine.Utilities.Constants.Preferences.DEVICE_CONTENT_DOWNLOAD_SETTING, contentDownloadSetting.ToString(), "Successfully updated content download setting.");
                case CATEGORY_DEVICE_OPTIONAL_FILE_PURGE_REQUESTED:
                    // Unlike the earlier boolean cases, a successful parse returns straight away
                    // and the invalid reply is the fall-through.
                    if (bool.TryParse(value, out bool newPurgeRequested))
                    {
                        return await SetDeviceSettingAsync(Mobile.Engine.Utilities.Constants.Preferences.DEVICE_CONTENT_OPTIONAL_FILE_PURGE_REQUESTED, newPurgeRequested.ToString(), "Successfully saved purge request.");
                    }
                    return invalidValueResult;
                case CATEGORY_DEVICE_SHOW_WELCOME_TOUR:
                    bool newWelcomeValue = false;
                    if (bool.TryParse(value, out newWelcomeValue))
                    {
                        return await SetDeviceSettingAsync(Mobile.Engine.Utilities.Constants.Preferences.DEVICE_SHOW_MOBILE_WELCOME_BANNER, newWelcomeValue.ToString(), "Successfully saved device setting.");
                    }
                    return invalidValueResult;
                case CATEGORY_DEVICE_LOGGING_LEVEL:
                    // The value is passed to the device store unchanged, with no parsing or range
                    // check in this method.
                    return await SetDeviceSettingAsync(Mobile.Engine.Utilities.Constants.Preferences.DEVICE_LOGGING_LEVEL, value, "Successfully saved device setting.");
                default:
                    return result;
            }
        }

        /// <summary>
        /// Three-segment PUT of the form category/operation/value; only favorite series and
        /// bookmarked articles take this form, and both hand the operation and code to helpers that
        /// check them.
        /// </summary>
        public async Task<WebApiResult> Put(string category, string operation, string value)
        {
            if (UserSession == null)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = Messages.API_USER_NOT_LOGGED_IN
                };
            }

            var result = new WebApiResult()
            {
                Success = false,
                Message = Messages.API_UNRECOGNIZED_PREFERENCE_NAME
            };

            switch (category.ToLowerInvariant())
            {
                case CATEGORY_FAVORITE_SERIES:
                    return await AddOrRemoveFavoriteSeries(operation, value);
                case CATEGORY_BOOKMARKED_ARTICLES:
                    return await AddOrRemoveBookmarkedArticle(operation, value);
                default:
                    return result;
            }
        }

        /// <summary>
        /// Shared writer for per-user settings: any exception from the store becomes Success false
        /// with the exception text appended, so callers in the switch can return its result
        /// directly.
        /// </summary>
        private async Task<WebApiResult> SetUserSettingAsync(string userID, string preferenceName, string preferenceValue, string successMessage)
        {
            try
            {
                await DataStore.UserSettings.SetUserPreferenceAsync(userID, preferenceName, preferenceValue);

                return new WebApiResult()
                {
                    Success = true,
                    Message = successMessage
                };
            }
            catch (Exception ex)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "Could not set preference: " + ex.Message
                };
            }
        }

        /// <summary>
        /// Shared writer for device settings; the cache refresh runs only after a successful write,
        /// and an exception from either call becomes a failed result carrying the exception text.
        /// </summary>
        private async Task<WebApiResult> SetDeviceSettingAsync(string preferenceName, string preferenceValue, string successMessage)
        {
            try
            {
                await DataStore.DeviceSettings.SetDevicePreferenceAsync(preferenceName, preferenceValue);
                await DataStore.DeviceSettings.RefreshCachedDevicePreferences();

                return new WebApiResult()
                {
                    Success = true,
                    Message = successMessage
                };
            }
            catch (Exception ex)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "Could not set preference: " + ex.Message
                };
            }
        }

        /// <summary>
        /// Reads a JSON body such as {"known":"..."}, reduces the string to unique kanji through
        /// GetUniqueKanji and joins them with no separator. It sets the named-set preference to
        /// Custom first and stores the string second, so if the second write throws, the set name
        /// has already switched. The reply's Result carries the reduced string.
        /// </summary>
        private async Task<WebApiResult<string>> SetCustomKanjiKnowledgeAsync()
        {
            try
            {
                dynamic knownKanjiObj = JsonConvert.DeserializeObject(body);
                string knownKanjiString = knownKanjiObj.known;

                var knownList = KanjiUtilities.GetUniqueKanji(knownKanjiString);
                var newString = string.Join("", knownList);

                await DataStore.UserSettings.SetUserPreferenceAsync(UserSession.UserID, Preferences.KNOWN_KANJI_SET_NAME_SETTING, KanjiNamedSet.Custom.ToString());
                await DataStore.UserSettings.SetCustomKnownKanjiAsync(UserSession.UserID, newString);

                return new WebApiResult<string>()
                {
                    Success = true,
                    Message = "Successfully updated custom known kanji.",
                    Result = newString
                };
            }
            catch (Exception ex)
            {
                return new WebApiResult<string>()
                {
                    Success = false,
                    Message = ex.Message,
                    Result = ""
                };
            }
        }

        /// <summary>
        /// Reads a JSON body whose sources array holds objects with name, apiKey and filter. Each
        /// recognized source has its key and level saved and its importer run. An out-of-range
        /// level returns at once, and by then earlier sources in the array may already have been
        /// imported.
        /// </summary>
        private async Task<WebApiResult<string>> ImportCustomKanjiKnowledgeAsync()
        {
            try
            {
                dynamic knownKanjiObj = JsonConvert.DeserializeObject(body);
                // A dynamic property that is missing or has the wrong shape fails here or in the
                // conversions below, and the catch turns it into a failed result carrying the
                // exception message.
                IEnumerable<dynamic> sources = knownKanjiObj.sources;

                string mergedKnownKanjiString = "";

                foreach (var source in sources)
                {
                    // Everything comes in, even though we may not be changing this thing.

                    string apiKey = source.apiKey;
                    // The dynamic conversion to int throws if filter cannot be converted, and the
                    // outer catch reports it.
                    int masteryLevel = source.filter;
                    bool isWaniKaniSource = source.name == IMPORT_SOURCE_WANIKANI;

                    if (isWaniKaniSource)
                    {
                        // The key is saved before the level check below, so a request rejected for
                        // its level still leaves the new key stored.
                        await DataStore.UserSettings.SetUserPreferenceAsync(UserSession.UserID, Preferences.WANI_KANI_PERSONAL_ACCESS_TOKEN_API_V2, apiKey);

                        // This source only needs a level of 1 or more; there is no upper bound
                        // here.
                        if (masteryLevel <= 0)
                        {
                            return new WebApiResult<string>()
                            {
                                Exception = null,
                                Message = "Please enter a valid SRS level of 1 or higher.",
                                Result = null,
                                Success = false,
                            };
                        }

                        await DataStore.UserSettings.SetUserPreferenceAsync(UserSession.UserID, Preferences.WANI_KANI_SRS_LEVEL_FILTER, masteryLevel.ToString());

                        var waniKaniImporter = new WaniKaniImporter();

                        var waniKaniResult = await waniKaniImporter.ImportAsync(UserSession.UserID, DataStore);
                        // Each imported source replaces mergedKnownKanjiString, so the returned
                        // Result comes from the last recognized source in the array.
                        mergedKnownKanjiString = waniKaniResult.MergedKnown;
                    }
                    else if (source.name == IMPORT_SOURCE_KANSHUDO)
                    {
                        // Saved before the level check, as with the first source; this source
                        // accepts levels 1 to 4 inclusive.
                        await DataStore.UserSettings.SetUserPreferenceAsync(UserSession.UserID, Preferences.KANSHUDO_PUBLIC_API_KEY, apiKey);

                        if (masteryLevel <= 0 || masteryLevel > 4)
                        {
                            return new WebApiResult<string>()
                            {
                                Exception = null,
                                Message = "Please enter a kanji mastery level of between 1 and 4.",
                                Result = null,
                                Success = false,
                            };
                        }

                        await DataStore.UserSettings.SetUserPreferenceAsync(UserSession.UserID, Preferences.KANSHUDO_MASTERY_LEVEL_FILTER, masteryLevel.ToString());

                        var kanshudoImporter = new KanshudoImporter();

                        var kanshudoResult = await kanshudoImporter.ImportAsync(UserSession.UserID, DataStore);
                        mergedKnownKanjiString = kanshudoResult.MergedKnown;
                    }
                    else if (source.name == IMPORT_SOURCE_NATIVSHARK)
                    {
                        // Saved before the level check; this source accepts levels 1 to 5
                        // inclusive.
                        await DataStore.UserSettings.SetUserPreferenceAsync(UserSession.UserID, Preferences.NATIVSHARK_PUBLIC_API_KEY, apiKey);

                        if (masteryLevel <= 0 || masteryLevel > 5)
                        {
                            return new WebApiResult<string>()
                            {
                                Exception = null,
                                Message = "Please enter a kanji mastery level of between 1 and 5.",
                                Result = null,
                                Success = false,
                            };
                        }

                        await DataStore.UserSettings.SetUserPreferenceAsync(UserSession.UserID, Preferences.NATIVSHARK_MASTERY_LEVEL_FILTER, masteryLevel.ToString());

                        var nativSharkImporter = new NativSharkImporter();

                        var nativSharkResult = await nativSharkImporter.ImportAsync(UserSession.UserID, DataStore);
                        mergedKnownKanjiString = nativSharkResult.MergedKnown;
                    }
                }

                // Reached after the loop finishes, including when the array holds no recognized
                // source, in which case Result is an empty string.
                return new WebApiResult<string>()
                {
                    Success = true,
                    Message = "Successfully imported known kanji from Kanshudo.",
                    Result = mergedKnownKanjiString
                };
            }
            catch (Exception ex)
            {
                return new WebApiResult<string>()
                {
                    Success = false,
                    Message = ex.Message,
                    Result = ""
                };
            }
        }

        /// <summary>
        /// Both arguments are lower-cased and trimmed before use. The series must exist in the
        /// article hierarchy before the operation is even read, so an unknown code is refused for
        /// both add and remove.
        /// </summary>
        private async Task<WebApiResult> AddOrRemoveFavoriteSeries(string operation, string seriesCode)
        {
            operation = operation.ToLowerInvariant().Trim();
            seriesCode = seriesCode.ToLowerInvariant().Trim();
            string message = null;

            if (!Engine.SatoriReaderEngine.Current.ArticleHierarchy.HasArticleSeries(seriesCode))
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "No such series."
                };
            }


            // Exceptions from the store are reduced to the generic unexpected-error message; the
            // exception detail is not passed back to the caller.
            try
            {
                if (operation == OPERATION_ADD)
                {
                    await DataStore.UserSettings.AddFavoriteSeriesAsync(UserSession.UserID, seriesCode);
                    message = "Series successfully favorited.";
                }
                else if (operation == OPERATION_REMOVE)
                {
                    await DataStore.UserSettings.DeleteFavoriteSeriesAsync(UserSession.UserID, seriesCode);
                    message = "Series successfully un-favorited.";
                }
                else
                {
                    return new WebApiResult()
                    {
                        Success = false,
                        Message = Messages.API_UNRECOGNIZED_OPERATION_NAME
                    };
                }

                return new WebApiResult()
                {
                    Success = true,
                    Message = message
                };
            }
            catch (Exception)
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = Messages.API_UNEXPECTED_ERROR,
                };
            }
        }

        /// <summary>
        /// Mirrors AddOrRemoveFavoriteSeries but checks for an existing article instance and edits
        /// bookmarks; the code is lower-cased and trimmed before both the check and the store call.
        /// </summary>
        private async Task<WebApiResult> AddOrRemoveBookmarkedArticle(string operation, string articleCode)
        {
            operation = operation.ToLowerInvariant().Trim();
            articleCode = articleCode.ToLowerInvariant().Trim();
            string message = null;

            if (!Engine.SatoriReaderEngine.Current.ArticleHierarchy.HasArticleInstance(articleCode))
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = "No such article instance."
                };
            }

            // An operation other than add or remove returns inside the try without touching the
            // store; store exceptions become the generic unexpected-error reply.
            try
            {
                if (operation == OPERATION_ADD)
                {
                    await DataStore.UserSettings.AddArticleInstanceBookmarkAsync(UserSession.UserID, articleCode);
                    message = "Bookmark successfully added.";
                }
                else if (operation == OPERATION_REMOVE)
                {
                    await DataStore.UserSettings.DeleteArticleInstanceBookmarkAsync(UserSession.UserID, articleCode);
                    message = "Bookmark successfully removed.";
                }
                else
                {
                    return new WebApiResult()
                    {
                        Success = false,
                        Message = Messages.API_UNRECOGNIZED_OPERATION_NAME
                    };
                }

                return new WebApiResult()
                {
                    Success = true,
                    Message = message
                };
            }
            catch
            {
                return new WebApiResult()
                {
                    Success = false,
                    Message = Messages.API_UNEXPECTED_ERROR,
                };
            }
        }

        /// <summary>
        /// Set by ProcessAsync from the engine's user manager; null means no user is logged in, and
        /// every public handler checks it before doing anything else.
        /// </summary>
        private Meltetec.Common.UserSession UserSession { get; set; }
        private Mobile.Engine.DataStore.SatoriReaderDataStore DataStore { get; set; }
        /// <summary>
        /// Case-insensitive, with each segment made of one or more non-slash characters; the outer
        /// groups (2 and 4) make the second and third segments optional, and the inner groups (3
        /// and 5) hold their text.
        /// </summary>
        private Regex pathRegex = new Regex(@"/api/preferences/([^/]+)(/([^/]+))?(/([^/]+))?$", RegexOptions.IgnoreCase);
    }
}
