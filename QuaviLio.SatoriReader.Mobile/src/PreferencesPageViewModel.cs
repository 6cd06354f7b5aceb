/*
 * Loads the signed-in user's stored preferences and this device's settings into properties that a
 * web-view preferences page reads. The constructor reads the theme values from the environment.
 * InitializeAsync fills in everything else and must finish before those properties are read,
 * because until then they are null or false. User preferences are fetched once as a dictionary,
 * and each one is looked up with a fallback through GetPreferenceOrDefaultValue. The custom
 * known-kanji value and the two device settings come from separate store calls. Numeric defaults
 * are formatted with the invariant culture, so the page sees the same text whatever the device
 * locale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore;
using System.Threading.Tasks;
using System.Globalization;

namespace QuaviLio.SatoriReader.Mobile
{
    /// <summary>
    /// Most settings are held as display-ready strings rather than parsed values. The exceptions
    /// are the token flags, the theme availability flag and the theme itself.
    /// </summary>
    public class PreferencesPageViewModel : WebViewPageViewModel
    {
        /// <summary>
        /// The source of the current user session and the data store. It is set once in the
        /// constructor and used only during InitializeAsync.
        /// </summary>
        private SatoriReaderEngine engine;

        public string ArticleKanji { get; private set; }
        public string ArticleFurigana { get; private set; }
        public string ArticleSpaces { get; private set; }
        public string KnownKanjiSet { get; private set; }
        public string UserReviewCardCreationDirections { get; private set; }
        public string CommunicationSetting { get; private set; }
        public string LocalTimeZoneID { get; private set; }
        public string SecondInterval { get; private set; }
        public string EasyBonusFactor { get; private set; }
        public string SrsKeyboardShortcutsSetting { get; private set; }
        public string DisqusAccount { get; private set; }
        public string DisqusShareEmailAddress { get; private set; }
        public string DiscussionIcon { get; private set; }
        public string DiscussionDisplayName { get; private set; }
        public string CustomKnownKanji { get; private set; }
        public string KanshudoPublicApiKey { get; private set; }
        public string KanshudoMasteryLevel { get; private set; }
        public string KanshudoWhenLastImported { get; private set; }
        public string NativSharkPublicApiKey { get; private set; }
        public string NativSharkMasteryLevel { get; private set; }
        public string NativSharkWhenLastImported { get; private set; }
        /// <summary>
        /// True when the stored v1 key is non-empty. This flag and the v2 flag can both be true at
        /// once.
        /// </summary>
        public bool HasWaniKaniApiTokenV1 { get; private set; }
        public bool HasWaniKaniApiTokenV2 { get; private set; }
        /// <summary>
        /// Holds the v2 token when one is stored, otherwise the v1 key. It is an empty string when
        /// neither is stored, so callers must use the two flags to tell which kind it is.
        /// </summary>
        public string WaniKaniPublicApiKey { get; private set; }
        public string WaniKaniWhenLastImported { get; private set; }
        public string WaniKaniKnowledgeLevel { get; private set; }
        public string DownloadSetting { get; private set; }
        public string LoggingLevel { get; private set; }

        public bool SystemThemeIsAvailable { get; private set; }
        public string SystemThemeRequirementsMessage { get; private set; }
        /// <summary>
        /// This is the only public setter among the settings, and InitializeAsync never overwrites
        /// it.
        /// </summary>
        public Theme SystemTheme {get; set;}

        public PreferencesPageViewModel(SatoriReaderEngine engine, IEnvironment environment)
        {
            this.engine = engine;
            // These are read once at construction, so later changes in the environment are not
            // reflected until a new view model is built.
            SystemThemeIsAvailable = environment.SystemThemeIsAvailable;
            SystemThemeRequirementsMessage = environment.SystemThemeRequirementsMessage;
            SystemTheme = environment.SystemTheme; //System theme comes from the app not from the DB.
        }

        /// <summary>
        /// The base initialization is awaited first, then user-scoped settings are loaded, then
        /// device-scoped ones. Any failing store call propagates, leaving later properties unset.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Requires an active session. If CurrentUserSession is null, this line throws
            // NullReferenceException before anything is loaded.
            var userID = this.engine.UserManager.CurrentUserSession.UserID;
            // This single fetch serves every GetPreferenceOrDefaultValue call below. A null
            // dictionary would make the first lookup throw.
            var preferences = await engine.DataStore.UserSettings.GetUserPreferencesAsync(userID);
            // The logged-in variants of the article defaults are used here, since this path runs
            // with a user ID.
            this.ArticleKanji = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.ARTICLE_KANJI_SETTING, Constants.Defaults.ARTICLE_KANJI_SETTING_USER_LOGGED_IN.ToString());
            this.ArticleFurigana = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.ARTICLE_FURIGANA_SETTING, Constants.Defaults.ARTICLE_FURIGANA_SETTING_USER_LOGGED_IN.ToString());
            this.ArticleSpaces = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.ARTICLE_SPACES_SETTING, Constants.Defaults.ARTICLE_SPACES_SETTING_USER_LOGGED_IN.ToString());
            this.KnownKanjiSet = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.KNOWN_KANJI_SET_NAME_SETTING, Constants.Defaults.KNOWN_KANJI_SET_NAME_SETTING.ToString());
            this.UserReviewCardCreationDirections = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.USER_REVIEW_CARD_CREATION_DIRECTIONS, Constants.Defaults.USER_REVIEW_CARD_CREATION_DIRECTIONS.ToString());
            this.CommunicationSetting = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.COMMUNICATION_SETTING, Constants.Defaults.COMMUNICATION_SETTING);
            this.LocalTimeZoneID = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.LOCAL_TIMEZONE_ID_SETTING, Constants.Defaults.LOCAL_TIMEZONE_ID_SETTING);
            // The invariant culture keeps the default's decimal separator a dot regardless of
            // device locale.
            this.SecondInterval = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.SECOND_INTERVAL_SETTING, Constants.Defaults.SECOND_INTERVAL_SETTING.ToString(CultureInfo.InvariantCulture));
            // "F1" forces exactly one decimal place. A default of 2 would become "2.0" and 1.25
            // would round to "1.3", but stored values are passed through unformatted.
            this.EasyBonusFactor = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.EASY_BONUS_FACTOR_SETTING, Constants.Defaults.EASY_BONUS_FACTOR_SETTING.ToString("F1", CultureInfo.InvariantCulture));
            this.SrsKeyboardShortcutsSetting = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.SRS_KEYBOARD_SHORTCUTS_SETTING, Constants.Defaults.SRS_KEYBOARD_SHORTCUTS_SETTING.ToString());
            this.DisqusAccount = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.DISQUS_ACCOUNT_SETTING, Constants.Defaults.DISQUS_ACCOUNT_SETTING.ToString());
            // Lower-casing applies to stored and default values alike. A stored null value would
            // throw here.
            this.DisqusShareEmailAddress = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.DISQUS_SHARE_EMAIL_ADDRESS, Constants.Defaults.DISQUS_SHARE_EMAIL_ADDRESS.ToString()).ToLowerInvariant();
            this.DiscussionIcon = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.DISCUSSION_ICON_SETTING, Constants.Defaults.DISCUSSION_ICON_SETTING);
            this.DiscussionDisplayName = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.DISCUSSION_DISPLAY_NAME, Constants.Defaults.DISCUSSION_DISPLAY_NAME);
            // This does not go through the dictionary, and no default is applied, so it holds
            // whatever the store returns.
            this.CustomKnownKanji = await this.engine.DataStore.UserSettings.GetCustomKnownKanjiAsync(userID);
            
            // An empty-string default means a missing key and a stored empty value look the same
            // to the flags below.
            var apiKeyv1 = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.WANI_KANI_PUBLIC_API_KEY, "");
            var apiKeyv2 = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.WANI_KANI_PERSONAL_ACCESS_TOKEN_API_V2, "");
            this.HasWaniKaniApiTokenV1 = !string.IsNullOrEmpty(apiKeyv1);
            this.HasWaniKaniApiTokenV2 = !string.IsNullOrEmpty(apiKeyv2);
            // The v2 token takes precedence. For example, a stored v1 key "a" and v2 token "b"
            // yield "b" with both flags true.
            if (this.HasWaniKaniApiTokenV2)
            {
                this.WaniKaniPublicApiKey = apiKeyv2;
            }
            else
            {
                this.WaniKaniPublicApiKey = apiKeyv1;
            }
            this.WaniKaniWhenLastImported = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.WANI_KANI_WHEN_LAST_IMPORTED, "");
            // When no filter is stored it falls back to "1". The two mastery filters below use the
            // same fallback.
            this.WaniKaniKnowledgeLevel = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.WANI_KANI_SRS_LEVEL_FILTER, "1");

            this.KanshudoPublicApiKey = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.KANSHUDO_PUBLIC_API_KEY, "");
            this.KanshudoWhenLastImported = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.KANSHUDO_WHEN_LAST_IMPORTED, "");
            this.KanshudoMasteryLevel = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.KANSHUDO_MASTERY_LEVEL_FILTER, "1");

            this.NativSharkPublicApiKey = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.NATIVSHARK_PUBLIC_API_KEY, "");
            this.NativSharkWhenLastImported = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.NATIVSHARK_WHEN_LAST_IMPORTED, "");
            this.NativSharkMasteryLevel = GetPreferenceOrDefaultValue(preferences, Constants.Preferences.NATIVSHARK_MASTERY_LEVEL_FILTER, "1");
            
            // device preferences

            var downloadSetting = await this.engine.DataStore.DeviceSettings.GetDevicePreferenceAsync(Mobile.Engine.Utilities.Constants.Preferences.DEVICE_CONTENT_DOWNLOAD_SETTING, Mobile.Engine.Utilities.Constants.Defaults.DEVICE_CONTENT_DOWNLOAD_SETTING.ToString());
            // Device settings are looked up by name only, with no user ID, so they are shared by
            // all users on this device. Their keys and defaults come from the engine's own
            // Constants, not the ones used above.
            this.DownloadSetting = downloadSetting;

            var loggingLevel = await this.engine.DataStore.DeviceSettings.GetDevicePreferenceAsync(Mobile.Engine.Utilities.Constants.Preferences.DEVICE_LOGGING_LEVEL, Mobile.Engine.Utilities.Constants.Defaults.DEVICE_LOGGING_LEVEL);
            // This default is passed without ToString, so it is already a string.
            this.LoggingLevel = loggingLevel;
        }

        /// <summary>
        /// Returns the stored value whenever the key exists, even if that value is empty or null,
        /// and returns the default only when the key is absent. For example, with {"k": ""}, asking
        /// for "k" with default "1" gives "".
        /// </summary>
        private static string GetPreferenceOrDefaultValue(Dictionary<string, string> preferences, string preferenceName, string defaultValue)
        {
            if (preferences.ContainsKey(preferenceName))
            {
                return preferences[preferenceName];
            }
            else
            {
                return defaultValue;
            }
        }
    }
}
