/*
 * Prepares the sign-in page. After the base theme and logging setup, it hides the navigation and
 * builds full site URLs for Facebook sign-in and password recovery. It also keeps an optional
 * magic sign-in token from the constructor. It does not redirect; instead it records which page a
 * signed-in user goes to next: Device Settings when download settings are not configured,
 * otherwise Synchronize.
 */
using System;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;

namespace QuaviLio.SatoriReader.Mobile
{
    public class SignInPageViewModel : WebViewPageViewModel
    {
        private SatoriReaderEngine engine;

        public PageIdentifier SignedInUserNextPage { get; set; }
        public string[] SignedInUserNextPageParameters { get; set; }
        public string FacebookSignInUrl { get; set; }
        public string ForgotPasswordUrl { get; set; }
        public string MagicSignInToken { get; set; }

        public SignInPageViewModel(SatoriReaderEngine engine, string magicToken = null)
        {
            this.engine = engine;

            this.MagicSignInToken = magicToken;
            // Set before InitializeAsync runs so that the base class's theme logic sees it and
            // ignores the user's configured theme.
            this.ForceDefaultTheme = true;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            this.ShouldShowNav = false;
            this.FacebookSignInUrl = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/signin/facebook");
            this.ForgotPasswordUrl = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/forgotpassword");

            if (!DeviceSettingsPageViewModel.DownloadSettingsConfigured(await this.engine.DataStore.DeviceSettings.GetDevicePreferencesAsync()))
            {
                this.SignedInUserNextPage = PageIdentifier.DeviceSettings;
            }
            else
            {
                this.SignedInUserNextPage = PageIdentifier.Synchronize;
            }
        }
    }
}
