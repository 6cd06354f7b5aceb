/*
 * Per-app constants for the mobile engine, layered over the shared Constants class. Each nested
 * class derives from its shared counterpart where one exists, so lookups through these names reach
 * both the shared and the mobile values.
 */
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
    public class Constants : QuaviLio.Meltetec.Common.Constants
    {
        public class Directories
        {
            // Must be children of SatoriReader
            public static readonly string ARTICLE_HIERARCHY_DIRECTORY_NAME = "hierarchy";
            public static readonly string IMAGES_DIRECTORY_NAME = "images";
            public static readonly string AUDIO_DIRECTORY_NAME = "audio";

            // Must be children of Satori Reader local profile folders
            public static readonly string CONTENT_DIRECTORY_NAME = "content";
            public static readonly string FONTS_DIRECTORY_NAME = "fonts";
            public static readonly string LOG_DIRECTORY_NAME = "logs";
            public static readonly string UPGRADES_DIRECTORY_NAME = "upgrades";
            public static readonly string SESSIONS_DIRECTORY_NAME = "sessions";
            /// <summary>
            /// MobilePromotionUtilities looks for downloaded promotion files in this directory.
            /// </summary>
            public static readonly string PROMOTION_WEB_RESOURCES_DIRECTORY_NAME = "promotions";
        }
        public class Preferences : QuaviLio.Meltetec.Common.Constants.Preferences
        {
            public static readonly string DEVICE_CONTENT_DOWNLOAD_SETTING = "DeviceContentDownloadSetting";
            public static readonly string DEVICE_CONTENT_OPTIONAL_FILE_PURGE_REQUESTED = "DeviceContentOptionalFilePurgeRequested";
            public static readonly string DEVICE_SHOW_MOBILE_WELCOME_BANNER = "ShowMobileWelcomeBanner";
            public static readonly string DEVICE_LOGGING_LEVEL = "DeviceLoggingLevel";
            /// <summary>
            /// Formatted with a user ID in place of {0}, giving each user on the device a separate
            /// theme key.
            /// </summary>
            public static readonly string DEVICE_THEME_FOR_USER_ID_FORMAT_STRING = "DeviceThemeName_UserID_{0}";

            // Added for Quick Start
            public static readonly string MOST_RECENT_PAGE = "MostRecentPage";
        }
        public class Defaults : QuaviLio.Meltetec.Common.Constants.Defaults
        {
            public static readonly DeviceDownloadSetting DEVICE_CONTENT_DOWNLOAD_SETTING = DeviceDownloadSetting.FavoritesAndBookmarks;
            public static readonly Theme DEVICE_THEME_NAME = Theme.Light;
            /// <summary>
            /// The logging level is stored as text, like the DEVICE_LOGGING_LEVEL preference.
            /// </summary>
            public static readonly string DEVICE_LOGGING_LEVEL = "info";
        }

        /// <summary>
        /// Adds nothing; it only exposes the shared messages under this class's name.
        /// </summary>
        public class Messages : QuaviLio.Meltetec.Common.Constants.Messages
        {
        }
        public class RequestHeaders
        {
            /// <summary>
            /// NetworkUtilities sends a header with this same name from its own private copy of the
            /// string, so changing one does not change the other.
            /// </summary>
            public static readonly string SESSION_TOKEN = "Satori-Reader-Session-Token";
        }
    }
}
