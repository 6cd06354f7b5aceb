/*
 * Sends a signed-in user past the welcome page, after logging every device preference: to Device
 * Settings when download settings are not configured, otherwise to Synchronize. Without a session
 * RedirectPage stays Unspecified and the welcome page is shown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;

namespace QuaviLio.SatoriReader.Mobile
{
    public class WelcomePageViewModel : WebViewPageViewModel
    {
        private SatoriReaderEngine engine;
        private readonly string COMPONENT_NAME = "WelcomePageViewModel";

        public WelcomePageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;
            this.ForceDefaultTheme = true;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            this.ShouldShowNav = false;

            if (this.engine.UserManager.CurrentUserSession != null)
            {
                var devicePreferences = await this.engine.DataStore.DeviceSettings.GetDevicePreferencesAsync();
                // The same dictionary is logged and then checked, so the log shows exactly the
                // values the redirect decision used.
                await this.LogDevicePreferences(devicePreferences);

                if (!DeviceSettingsPageViewModel.DownloadSettingsConfigured(devicePreferences))
                {
                    this.RedirectPage = PageIdentifier.DeviceSettings;
                }
                else
                {
                    this.RedirectPage = PageIdentifier.Synchronize;
                }
            }
        }

        /// <summary>
        /// Writes one log entry per preference key and value, awaiting each write in turn.
        /// </summary>
        private async Task LogDevicePreferences(Dictionary<string, string> devicePreferences)
        {
            foreach (var key in devicePreferences.Keys)
            {
                var value = devicePreferences[key];
                await this.engine.Logger.LogInfoAsync(this.COMPONENT_NAME, "Device preference: {0} - {1}", key, value);
            }
        }
    }
}
