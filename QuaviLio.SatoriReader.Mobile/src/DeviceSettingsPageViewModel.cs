/*
 * View model for the device settings page. It forces the default theme and hides navigation. A
 * static helper checks whether a preferences map already holds the content-download setting.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.SatoriReader.Mobile
{
    public class DeviceSettingsPageViewModel : WebViewPageViewModel
    {
        SatoriReaderEngine engine;

        public DeviceSettingsPageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;
            ForceDefaultTheme = true;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            // Set after the base initialization has finished.
            ShouldShowNav = false;
        }

        /// <summary>
        /// Returns false for a null map. Otherwise it returns true when any key matches the
        /// download setting name, ignoring surrounding spaces and letter case; for example "
        /// Device_Content_Download_Setting " would match if that were the constant.
        /// </summary>
        public static bool DownloadSettingsConfigured(Dictionary<string, string> devicePreferences)
        {
            if (devicePreferences == null)
            {
                return false;
            }

            return devicePreferences.Where(i => i.Key.Trim().ToLowerInvariant() == Constants.Preferences.DEVICE_CONTENT_DOWNLOAD_SETTING.Trim().ToLowerInvariant()).Count() >= 1;
        }
    }
}
