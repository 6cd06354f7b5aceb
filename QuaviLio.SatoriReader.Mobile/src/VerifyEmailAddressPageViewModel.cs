/*
 * Verifies an email address with a token when the page initializes and reports the outcome through
 * StatusManager on the fixed channel VERIFY_EMAIL_ADDRESS. InitializeAsync posts an in-progress
 * status and starts verification without awaiting it. After a successful check, the user is sent
 * on to sign-in, Device Settings, Sync or Account, depending on the session and local state.
 */
using System;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;

namespace QuaviLio.SatoriReader.Mobile
{
    public class VerifyEmailAddressPageViewModel : WebViewPageViewModel
    {
        private SatoriReaderEngine engine;
        private string emailAddress;
        private string token;
        private bool isNewUser;
        private Task startupTasks;

        public string StatusChannelID { get; private set; }

        public VerifyEmailAddressPageViewModel(SatoriReaderEngine engine, string emailAddress, string token, bool isNewUser)
        {
            this.engine = engine;
            this.emailAddress = emailAddress;
            this.token = token;
            this.isNewUser = isNewUser;
            this.StatusChannelID = "VERIFY_EMAIL_ADDRESS";
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            this.ShouldShowNav = false;
            StatusManager.PostStatus(new StatusManager.Status(this.StatusChannelID, StatusManager.StatusCodes.IN_PROGRESS, "Verifying your email address..."));
            // The task is kept in a field instead of being awaited, so InitializeAsync returns
            // before verification finishes and results arrive only as status posts.
            this.startupTasks = this.VerifyAsync();
        }

        private async Task VerifyAsync()
        {
            // First validate the token
            var result = await this.engine.UserManager.VerifyEmailAddress(this.emailAddress, this.token, this.isNewUser);

            if (!result.Success)
            {
                StatusManager.PostStatus(new StatusManager.Status(this.StatusChannelID, StatusManager.StatusCodes.ERROR, result.Message));
                return;
            }

            // These are read only after verification succeeds; a failed token posts ERROR without
            // consulting the session or settings.
            var isSignedIn = this.engine.UserManager.CurrentUserSession != null;
            var articleHierarchyIsLoaded = this.engine.ArticleHierarchy.IsLoaded;
            var devicePreferencesConfigured = DeviceSettingsPageViewModel.DownloadSettingsConfigured(await this.engine.DataStore.DeviceSettings.GetDevicePreferencesAsync());

            // Branches are checked in order. A signed-out user goes to sign-in even when settings
            // are incomplete, and Account is reached only when signed in, configured and with the
            // article hierarchy loaded.
            if (!isSignedIn)
            {
                StatusManager.PostStatus(new StatusManager.Status(this.StatusChannelID, StatusManager.StatusCodes.REDIRECT_TO_SIGN_IN, "Successfully verified your email address. Please sign in to continue."));
            }
            else if (!devicePreferencesConfigured)
            {
                StatusManager.PostStatus(new StatusManager.Status(this.StatusChannelID, StatusManager.StatusCodes.REDIRECT_TO_DEVICE_SETTINGS, "Successfully verified your email address. Proceeding to Device Settings page..."));
            }
            else if (devicePreferencesConfigured && !articleHierarchyIsLoaded)
            {
                StatusManager.PostStatus(new StatusManager.Status(this.StatusChannelID, StatusManager.StatusCodes.REDIRECT_TO_SYNC, "Successfully verified your email address. Proceeding to your Sync page..."));
            }
            else
            {
                StatusManager.PostStatus(new StatusManager.Status(this.StatusChannelID, StatusManager.StatusCodes.REDIRECT_TO_ACCOUNT, "Successfully verified your email address. Proceeding to your Account page..."));
            }
        }
    }
}
