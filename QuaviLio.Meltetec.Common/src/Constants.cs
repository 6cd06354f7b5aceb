/*
 * Collects fixed strings and values into nested classes of static readonly fields: preference
 * names and their defaults, URL parameter names, a request header, request-item keys, signup
 * property keys, usage-credit weights, API messages and group names. The Groups names are what
 * UserSession's role flags look for. The article access and visibility checks act on those flags,
 * so these strings help decide who can open and see content.
 */
namespace QuaviLio.Meltetec.Common
{
    public class Constants
    {
        public Constants() { }

        /// <summary>
        /// Settings that users may adjust according to their learning needs and preferences.
        /// </summary>
        public class Preferences
        {
            public Preferences() { }

            /// <summary>
            /// These are static readonly rather than const, so each value is read at run time
            /// instead of being copied into the assemblies that use it. In exchange, they can't
            /// serve as switch case labels or attribute arguments. Other code sees the string on
            /// the right as the key, not the field name.
            /// </summary>
            public static readonly string ARTICLE_FURIGANA_SETTING = "ArticleFuriganaSetting";
            public static readonly string ARTICLE_KANJI_SETTING = "ArticleKanjiSetting";
            /// <summary>
            /// Key texts don't always echo field names: this one reads "ArticleSpaceSetting", and
            /// THEME's reads "ThemeName". Entries saved under a key stay reachable only while its
            /// text is unchanged, so fields can be renamed but the strings should be left alone.
            /// </summary>
            public static readonly string ARTICLE_SPACES_SETTING = "ArticleSpaceSetting";
            public static readonly string KNOWN_KANJI_SET_NAME_SETTING = "KnownKanjiSetName";
            public static readonly string LOCAL_TIMEZONE_ID_SETTING = "LocalTimezoneIdSetting";
            public static readonly string SECOND_INTERVAL_SETTING = "SecondIntervalSetting";
            public static readonly string EASY_BONUS_FACTOR_SETTING = "EasyBonusFactorSetting";
            public static readonly string SRS_KEYBOARD_SHORTCUTS_SETTING = "SrsKeyboardShortcutsSetting";
            public static readonly string USER_REVIEW_CARD_USER_SET_KEY = "UserReviewCardUserSetKey";
            public static readonly string USER_REVIEW_CARD_CREATION_DIRECTIONS = "UserReviewCardCreationDirections";
            public static readonly string USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD = "UserReviewCardMaintenanceConsecutiveCorrectThreshold";
            public static readonly string USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD = "UserReviewCardLearnedConsecutiveCorrectThreshold";
            public static readonly string USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS = "UserReviewCardActiveIntensiveTargetNumberOfCards";
            public static readonly string COMMUNICATION_SETTING = "CommunicationSetting";
            public static readonly string DISQUS_ACCOUNT_SETTING = "DisqusAccountSetting";
            public static readonly string DISQUS_SHARE_EMAIL_ADDRESS = "DisqusShareEmailAddress";
            public static readonly string DISQUS_ACCOUNT_MIGRATED_TO_SATORI_COMMENT = "DisqusAccountMigratedToSatoriComment";
            public static readonly string DISCUSSION_DISPLAY_NAME = "DiscussionDisplayName";
            public static readonly string DISCUSSION_ICON_SETTING = "DiscussionIconSetting";
            public static readonly string THEME = "ThemeName";
            public static readonly string JAPANESE_FONT = "JapaneseFont";
            public static readonly string JAPANESE_FONT_CUSTOM_STACK = "JapaneseFontCustomStack";
            /// <summary>
            /// The three groups of keys below each have a last-import time key and a filter key;
            /// the first group has two credential keys, the other two have one.
            /// </summary>
            public static readonly string WANI_KANI_PUBLIC_API_KEY = "WaniKaniPublicApiKey";
            public static readonly string WANI_KANI_PERSONAL_ACCESS_TOKEN_API_V2 = "WaniKaniApiV2PersonalAccessToken";
            public static readonly string WANI_KANI_WHEN_LAST_IMPORTED = "WaniKaniWhenLastImported";
            public static readonly string WANI_KANI_SRS_LEVEL_FILTER = "WaniKaniSrsFilter";
            public static readonly string KANSHUDO_PUBLIC_API_KEY = "KanshudoPublicApiKey";
            public static readonly string KANSHUDO_WHEN_LAST_IMPORTED = "KanshudoWhenLastImported";
            public static readonly string KANSHUDO_MASTERY_LEVEL_FILTER = "KanshudoMasteryLevelFilter";
            public static readonly string NATIVSHARK_PUBLIC_API_KEY = "NativSharkPublicApiKey";
            public static readonly string NATIVSHARK_WHEN_LAST_IMPORTED = "NativSharkWhenLastImported";
            public static readonly string NATIVSHARK_MASTERY_LEVEL_FILTER = "NativSharkMasteryLevelFilter";
            /// <summary>
            /// Its text lacks "Index". The value meaning not started is
            /// WELCOME_TOUR_NOT_STARTED_STEP_INDEX, -1, in Defaults.
            /// </summary>
            public static readonly string WELCOME_TOUR_CURRENT_STEP_INDEX_SETTING = "WelcomeTourCurrentStepSetting";
            public static readonly string AUDIO_DOWNLOAD_TERMS_AGREED = "AudioDownloadTermsAgreed";
            public static readonly string NEVER_REQUEST_FEEDBACK = "NeverRequestFeedback";
            public static readonly string USER_WHEN_LAST_SESSION_ACTIVITY = "UserWhenLastSessionActivity";
        }

        /// <summary>
        /// Fallback values, typed as the enums and primitives their settings hold. Four settings
        /// also carry _MIN and _MAX bounds declared next to their default.
        /// </summary>
        public class Defaults
        {
            public Defaults() { }

            /// <summary>
            /// Signed-in readers default to Knowledge for both kanji and furigana. Readers who
            /// aren't signed in get Standard kanji and no furigana. Spaces are None either way, and
            /// a new setting added to one side needs its counterpart on the other.
            /// </summary>
            public static readonly ArticleKanjiSetting ARTICLE_KANJI_SETTING_USER_LOGGED_IN = ArticleKanjiSetting.Knowledge;
            public static readonly ArticleFuriganaSetting ARTICLE_FURIGANA_SETTING_USER_LOGGED_IN = ArticleFuriganaSetting.Knowledge;
            public static readonly ArticleSpacesSetting ARTICLE_SPACES_SETTING_USER_LOGGED_IN = ArticleSpacesSetting.None;
            public static readonly ArticleKanjiSetting ARTICLE_KANJI_SETTING_USER_NOT_LOGGED_IN = ArticleKanjiSetting.Standard;
            public static readonly ArticleFuriganaSetting ARTICLE_FURIGANA_SETTING_USER_NOT_LOGGED_IN = ArticleFuriganaSetting.None;
            public static readonly ArticleSpacesSetting ARTICLE_SPACES_SETTING_USER_NOT_LOGGED_IN = ArticleSpacesSetting.None;
            public static readonly KanjiNamedSet KNOWN_KANJI_SET_NAME_SETTING = KanjiNamedSet.ElementarySchoolYear6;

            public static readonly string COMMUNICATION_SETTING = "normal";

            public static readonly DisqusAccountSetting DISQUS_ACCOUNT_SETTING = DisqusAccountSetting.Local;
            public static readonly bool DISQUS_SHARE_EMAIL_ADDRESS = false;
            public static readonly string DISCUSSION_ICON_SETTING = "avatar-matcha";
            public static readonly string DISCUSSION_DISPLAY_NAME = "";

            /// <summary>
            /// This is kept as text. DateTimeUtilities.GetDateTimeZone looks such IDs up in the
            /// Tzdb provider; for unknown IDs it falls back to Etc/UTC when asked to, and otherwise
            /// throws ArgumentException.
            /// </summary>
            public static readonly string LOCAL_TIMEZONE_ID_SETTING = "Antarctica/Troll";

            public static readonly int SECOND_INTERVAL_SETTING = 3;

            /// <summary>
            /// The default 1.3 sits inside the bounds [0.5, 3.0] declared with it; keep it there
            /// when moving either bound.
            /// </summary>
            public static readonly double EASY_BONUS_FACTOR_SETTING = 1.3;
            public static readonly double EASY_BONUS_FACTOR_MIN_SETTING = 0.5;
            public static readonly double EASY_BONUS_FACTOR_MAX_SETTING = 3.0;

            public static readonly SrsKeyboardShortcutsSetting SRS_KEYBOARD_SHORTCUTS_SETTING = SrsKeyboardShortcutsSetting.SatoriReader;

            public static readonly UserReviewCardCreationDirections USER_REVIEW_CARD_CREATION_DIRECTIONS = UserReviewCardCreationDirections.Both;
            /// <summary>
            /// Each threshold pairs a default with bounds: maintenance 3 in [2, 8], learned 8 in
            /// [3, 50], intensive target 40 in [10, 500]. The defaults keep maintenance below
            /// learned (3 &lt; 8), although the two ranges overlap from 3 to 8.
            /// </summary>
            public static readonly int USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD = 3;
            public static readonly int USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD_MIN = 2;
            public static readonly int USER_REVIEW_CARD_MAINTENANCE_CONSECUTIVE_CORRECT_THRESHOLD_MAX = 8;
            public static readonly int USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD = 8;
            public static readonly int USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD_MIN = 3;
            public static readonly int USER_REVIEW_CARD_LEARNED_CONSECUTIVE_CORRECT_THRESHOLD_MAX = 50;
            public static readonly int USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS = 40;
            public static readonly int USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS_MIN = 10;
            public static readonly int USER_REVIEW_CARD_ACTIVE_INTENSIVE_TARGET_NUMBER_OF_CARDS_MAX = 500;

            /// <summary>
            /// -1 lies below every zero-based index, so it can't be mistaken for a real step.
            /// </summary>
            public static readonly int WELCOME_TOUR_NOT_STARTED_STEP_INDEX = -1;

            public static readonly int KANJI_IMPORT_INTERVAL_HOURS = 12;

            public static readonly bool AUDIO_DOWNLOAD_TERMS_AGREED = false;

            public static readonly Theme THEME = Theme.Light;
            public static readonly string JAPANESE_FONT = "Classic";
            public static readonly string JAPANESE_FONT_CUSTOM_STACK = "";
        }

        /// <summary>
        /// Text that is added to the URL when signalling a sign-in, referral, or other event.
        /// </summary>
        public class QueryString
        {
            public QueryString() { }

            /// <summary>
            /// URL parameters are matched by their exact text. Short forms such as "fb", "allowmcs"
            /// and "siuoa" must stay as they are for links already built with them to keep working.
            /// </summary>
            public static readonly string IS_NEW_USER = "isNewUser";
            public static readonly string EMAIL_ADDRESS = "email";
            public static readonly string VERIFICATION_TOKEN = "token";
            public static readonly string FACEBOOK_SUNSET_EMAIL_VERIFICATION_FACEBOOK_TOKEN = "fb";
            public static readonly string ALLOW_MULTIPLE_CONCURRENT_SUBSCRIPTIONS = "allowmcs";
            public static readonly string SIGNED_IN_USER_ONLY_ACTION = "siuoa";
            public static readonly string FORWARD_URL = "url";
            public static readonly string REFERRAL_TOKEN = "referralToken";
            public static readonly string IS_APP_SIGN_IN = "isAppSignIn";
        }

        /// <summary>
        /// HTTP headers that may be included the request depending on authentication and other properties.
        /// </summary>
        public class RequestHeaders
        {
            public RequestHeaders() { }

            /// <summary>
            /// HTTP treats header names case-insensitively, so a client may send this name in any
            /// letter case.
            /// </summary>
            public static readonly string SESSION_TOKEN = "Satori-Reader-Session-Token";
        }

        /// <summary>
        /// Keys used to store values in the Http.Context.Items dictionary, mainly for communication between
        /// middleware components.
        /// </summary>
        public class RequestProperties
        {
            public RequestProperties() { }

            /// <summary>
            /// HttpContext.Items is keyed by object, and these strings compare by value, so any
            /// other component using the same text would share the same slot.
            /// </summary>
            public static readonly string PRECOMPUTED_ETAG = "PrecomputedETag";
            public static readonly string IS_HEAD_REQUEST = "IsHeadRequest";
        }

        /// <summary>
        /// Keys for custom properties which represent information about the user which we gather at the time
        /// of signup.
        /// </summary>
        public class UserCustomProperties
        {
            public UserCustomProperties() { }

            /// <summary>
            /// UserSession.IsEducator reads group membership, not this property, so setting this
            /// key alone gives a session no educator access.
            /// </summary>
            public static readonly string IS_EDUCATOR_KEY = "IsEducator";
            public static readonly string EDUCATOR_STUDENT_DISCOUNT_CODE_KEY = "EducatorStudentDiscountCode";
            public static readonly string EDUCATOR_STUDENT_DISCOUNT_DESCRIPTION_KEY = "EducatorStudentDiscountDescription";
            public static readonly string EDUCATOR_INSTITUTION_NAME_KEY = "EducatorInstitution";
            public static readonly string EDUCATOR_INSTITUTION_LOCATION_KEY = "EducatorInstitutionLocation";
            public static readonly string EDUCATOR_APPROXIMATE_NUMBER_OF_STUDENTS_KEY = "EducatorApproximateNumberOfStudents";
            public static readonly string SIGN_UP_SOURCE = "SignUpSource";
            public static readonly string SIGN_UP_SOURCE_WEB = "Web";
            public static readonly string SIGN_UP_SOURCE_MOBILE = "Mobile";
        }

        /// <summary>
        /// Midifiable values that are used to give users credits for performing actions on the site, which
        /// influences their trial credits tally, their "streak", and when they receive emails requesting
        /// feedback.  These are all doubles in the range [0, 1] and multiplied by the appropriate constant
        /// for that as (1.0 == full credit, 0.5 == half credit).
        /// </summary>
        public class UsageCredit
        {
            public UsageCredit() { }

            /// <summary>
            /// On the class comment's scale, ARTICLE_VIEWED earns 0.8 of full credit and a view
            /// from a quiz earns 0.05, sixteen times less. These are binary doubles, so ten
            /// SIGNED_IN credits of 0.1 sum to 0.9999999999999999, not exactly 1.0; compare totals
            /// with a tolerance.
            /// </summary>
            public static readonly double DASHBOARD_VIEWED = 0.1;
            public static readonly double SIGNED_IN = 0.1;
            public static readonly double ARTICLE_VIEWED = 0.8;
            public static readonly double ARTICLE_VIEWED_FROM_QUIZ = 0.05;
            public static readonly double QUIZ_QUESTION_ANSWERED = 0.1;
            public static readonly double QUIZ_CARD_CREATED = 0.1;
        }

        /// <summary>
        /// A fixed list of messages for the API to draw from.  Unlike buffer keys these things change daily
        /// and do not have language/localization attributes.  Keep in mind that they should not be technical
        /// in nature (since they will be displayed to users).
        /// </summary>
        public class Messages
        {
            public Messages() { }

            /// <summary>
            /// Each is a complete sentence ending in a period, ready to show as is. None carries
            /// detail about which parameter or error was involved.
            /// </summary>
            public static readonly string API_USER_NOT_LOGGED_IN = "You must be logged in to perform this action.";
            public static readonly string API_INVALID_PARAMETER = "The specified parameter is invalid for this method.";
            public static readonly string API_INVALID_PARAMETER_COMBINATION = "The specified combination of parameters is invalid for this method.";
            public static readonly string API_UNRECOGNIZED_PREFERENCE_NAME = "The specified preference name was not recognized.";
            public static readonly string API_UNRECOGNIZED_PREFERENCE_VALUE = "The specified preference value was not recognized.";
            public static readonly string API_UNRECOGNIZED_OPERATION_NAME = "The specified operation name was not recognized.";
            public static readonly string API_UNEXPECTED_ERROR = "We encountered an unexpected error.";
        }

        /// <summary>
        /// Authorization groups that a user can belong to.
        /// </summary>
        public class Groups
        {
            /// <summary>
            /// UserSession's role properties match these names through List&lt;string&gt;.Contains,
            /// which compares strings ordinally and case-sensitively.
            /// </summary>
            public Groups() { }

            /// <summary>
            /// Membership in either of these two makes all five IsAccessibleForUser and
            /// IsVisibleForUser checks in ArticleVisibilityExtensionMethods return true. This
            /// happens right after their null checks, before any publication, free-content or
            /// subscription test.
            /// </summary>
            public static readonly string ADMINISTRATORS_GROUP_NAME = "Administrators";
            public static readonly string PROOFREADERS_GROUP_NAME = "Proofreaders";
            /// <summary>
            /// Educator membership opens published sets that aren't free, as an active subscription
            /// does. It also makes audio downloadable for accessible instances.
            /// </summary>
            public static readonly string EDUCATORS_GROUP_NAME = "Educators";
            /// <summary>
            /// These two back UserSession's IsDiscussionAdministrator and IsDiscussionModerator
            /// flags.
            /// </summary>
            public static readonly string DISCUSSION_ADMINISTRATORS_GROUP_NAME = "DiscussionAdministrators";
            public static readonly string DISCUSSION_MODERATORS_GROUP_NAME = "DiscussionModerators";
        }
    }
}
