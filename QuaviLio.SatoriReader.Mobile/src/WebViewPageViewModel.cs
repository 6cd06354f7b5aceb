/*
 * Base model for the app's web-view pages. It captures the current session and build number at
 * construction, then resolves the theme and logging level from device preferences in
 * InitializeAsync. Subclasses set flags such as ForceDefaultTheme and ShouldRenderModally in their
 * constructors, call base.InitializeAsync, and may then set RedirectPage, which defaults to
 * Unspecified. Computed properties decide whether the welcome banner and the iOS swipe-back
 * message appear.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.SatoriReader.Mobile
{
    public abstract class WebViewPageViewModel
    {
        public UserSession Session { get; set; }
        public ArticleInstance CurrentArticleInstance { get; set; }
        public bool ShouldShowArticleDisplayControls { get; set; }
        public bool ShouldShowArticleFeedbackControls { get; set; }
        public bool ShouldShowAudioPlayer { get; set; }
        public bool ShouldShowAudioSpeedControls { get; set; }
        public bool ShouldShowNav { get; set; }
        public bool ShouldRenderModally { get; set; }
        public bool ShouldShowWelcomeBanner
        {
            get
            {
                // The banner needs a signed-in session on a non-modal page with navigation shown.
                if (this.Session == null ||
                    this.ShouldRenderModally == true ||
                    this.ShouldShowNav == false)
                {
                    return false;
                }

                var deviceSettings = SatoriReaderEngine.Current.DataStore.DeviceSettings.CachedDevicePreferences;
                var preference = Constants.Preferences.DEVICE_SHOW_MOBILE_WELCOME_BANNER;

                if (deviceSettings != null && deviceSettings.ContainsKey(preference))
                {
                    var value = deviceSettings[preference];

                    // Only a value that bool.TryParse reads as true counts, so "true" or "True"
                    // shows the banner while "1", "yes" or a missing key do not.
                    // AccountsController stores "true" after sign-up.
                    if (bool.TryParse(value, out bool showMobileWelcomeBanner) == true && showMobileWelcomeBanner == true)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        public bool ShouldShowSwipeToGoBackNavMessage
        {
            get
            {
                return SatoriReaderApplication.Current.Environment.Platform == Platform.iOS;
            }
        }
        public Theme ConfiguredTheme { get; set; }
        public Theme EffectiveTheme { get; set; }
        /// <summary>
        /// GetEffectiveTheme reads this during InitializeAsync, so it must be set before that call;
        /// the subclasses that use it set it in their constructors.
        /// </summary>
        public bool ForceDefaultTheme { get; set; }

        public PageIdentifier RedirectPage { get; set; }
        public Dictionary<string, string> RedirectPageParameters { get; set; }
        public Dictionary<string, string> PageParameters { get; set; }

        public string BuildNumber { get; private set; }

        public string ExternalUrl { get; set; }
        public bool ShouldOpenInExternalBrowser { get; set; }

        public string LoggingLevel { get; set; }

        public WebViewPageViewModel()
        {
            // The null-conditional steps let construction proceed before the engine or user
            // manager exists, leaving Session null.
            this.Session = SatoriReaderEngine.Current?.UserManager?.CurrentUserSession;
            this.RedirectPage = PageIdentifier.Unspecified;
            this.BuildNumber = SatoriReaderApplication.Current.Environment.BuildNumber;
            this.ShouldShowNav = true;
        }

        public virtual async Task InitializeAsync()
        {
            // The configured theme is resolved first because the effective theme is derived from
            // it.
            this.ConfiguredTheme = await this.GetConfiguredThemeAsync();
            this.EffectiveTheme = this.GetEffectiveTheme(this.ConfiguredTheme);
            this.LoggingLevel = await SatoriReaderEngine.Current.DataStore.DeviceSettings.GetDevicePreferenceAsync(Constants.Preferences.DEVICE_LOGGING_LEVEL, Constants.Defaults.DEVICE_LOGGING_LEVEL);
        }

        /// <summary>
        /// Returns the user's configured theme, based previously configured device preference. If the
        /// preference is NULL or 'System', returns Theme.Auto, which the UI uses to imply
        /// that the system theme should be used.
        /// </summary>
        private async Task<Theme> GetConfiguredThemeAsync()
        {
            var engine = SatoriReaderEngine.Current;
            // The preference key embeds the session's user ID, so each user on the device keeps a
            // separate theme.
            var preferenceName = string.Format(Constants.Preferences.DEVICE_THEME_FOR_USER_ID_FORMAT_STRING, this.Session?.UserID);
            var preferenceValue = await engine.DataStore.DeviceSettings.GetDevicePreferenceAsync(preferenceName, Constants.Defaults.DEVICE_THEME_NAME.ToString());

            return EnumUtilities.ParseOrDefault<Theme>(preferenceValue, Theme.Auto);
        }

        #region Internal

        /// <summary>
        /// A forced default overrides everything. Auto follows the system theme when the platform
        /// reports one and otherwise falls back to Dark. Any explicit theme is returned unchanged.
        /// </summary>
        private Theme GetEffectiveTheme(Theme configured)
        {
            if (this.ForceDefaultTheme == true)
            {
                return Meltetec.Common.Constants.Defaults.THEME;
            }

            if (configured == Theme.Auto)
            {
                if (SatoriReaderApplication.Current.Environment.SystemThemeIsAvailable)
                {
                    return SatoriReaderApplication.Current.Environment.SystemTheme;
                }
                else
                {
                    return Theme.Dark;
                }
            }

            return configured;
        }

        #endregion
    }
}
