/*
 * Starts a sync with the back end when the sync page initializes and streams its progress to the
 * page through StatusManager, on a channel ID unique to each instance. InitializeAsync first
 * redirects to Welcome when there is no session, or to Device Settings when download settings are
 * not configured. Otherwise it decides whether the sync may be skipped, picks the page to open
 * after success, chooses sync options from the navigation target, and launches the sync without
 * awaiting it. ArticleHierarchySyncProgress translates each progress report into a status code for
 * the page.
 */
using System;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using Newtonsoft.Json;

namespace QuaviLio.SatoriReader.Mobile
{
    public class SynchronizePageViewModel : WebViewPageViewModel
    {
        private SatoriReaderEngine engine;

        public bool SyncIsMandatory { get; private set; }

        public string SuccessNextPageSatoriUrl { get; private set; }
        /// <summary>
        /// A fresh GUID per instance keeps this page's status posts on their own channel.
        /// </summary>
        public string StatusChannelID { get; private set; } = Guid.NewGuid().ToString();
        private readonly string COMPONENT_NAME = "SyncPageViewModel";

        public SynchronizePageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            await this.engine.Logger.LogInfoAsync(COMPONENT_NAME, "Starting InitializeAsync()...");

            this.ShouldShowNav = false;
            // Mandatory by default; relaxed only when a previous sync has completed successfully.
            this.SyncIsMandatory = true;

            if (this.engine.UserManager.CurrentUserSession == null)
            {
                await this.engine.Logger.LogInfoAsync(COMPONENT_NAME, "No current user session. Redirecting to Welcome.");
                this.RedirectPage = PageIdentifier.Welcome;
                // Returning early means no sync is started.
                return;
            }

            if (!DeviceSettingsPageViewModel.DownloadSettingsConfigured(await this.engine.DataStore.DeviceSettings.GetDevicePreferencesAsync()))
            {
                await this.engine.Logger.LogInfoAsync(COMPONENT_NAME, "Device settings are not set up. Redirecting to Device Settings page.");
                this.RedirectPage = PageIdentifier.DeviceSettings;
                return;
            }

            if (this.engine.SyncManager.HasCompletedSyncSuccessfully)
            {
                await this.engine.Logger.LogInfoAsync(COMPONENT_NAME, "SyncIsMandatory: false.");
                this.SyncIsMandatory = false;
            }

            // GetSuccessNextPageSatoriUrlAsync reads CurrentUserSession without a null check and
            // relies on the session check above.
            this.SuccessNextPageSatoriUrl = await this.GetSuccessNextPageSatoriUrlAsync();
            var syncOptions = this.GetSyncOptions();
            var progress = new ArticleHierarchySyncProgress(this);
            // StartSync is not awaited; its returned value is only logged, and progress arrives
            // later through the progress object's Report calls.
            var result = this.engine.SyncManager.StartSync(syncOptions, progress);

            // Backgound sync preference can be toggled at any point
            this.engine.SyncManager.BackgroundSyncEnabled = true;
            await this.engine.Logger.LogInfoAsync(COMPONENT_NAME, "Called SyncManager.StartSync and received result: {0}", result.ToString());
        }

        /// <summary>
        /// Picks the URL to open after a successful sync, in priority order: a pending Subscribe
        /// target (or Account when the user already has a subscription), then the page saved from
        /// an earlier run when nothing has been visited this session, then Series.
        /// </summary>
        private async Task<string> GetSuccessNextPageSatoriUrlAsync()
        {
            var target = NavigationManager.Main.Target;
            var hasSubscription = this.engine.UserManager.CurrentUserSession.HasActiveSubscription;
            var previousThisSession = NavigationManager.Main.Previous;
            var current = await NavigationManager.Main.GetSavedCurrentAsync();

            if (target != null && target.Identifier == PageIdentifier.Subscribe)
            {
                if (hasSubscription)
                {
                    return HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Account);
                }
                else
                {
                    return HtmlRenderHelpers.GenerateNavigationUrl(target.Identifier, target.Parameters);
                }
            }
            else if (previousThisSession == null && current != null)
            {
                try
                {
                    var previousPageUrl = HtmlRenderHelpers.GenerateNavigationUrl(current.PageIdentifier, current.Parameters);
                    // The saved page is prerendered before its URL is returned. If building the
                    // URL or prerendering throws, the method falls back to Series.
                    await SatoriReaderApplication.Current.Content.PrerenderWebContent(previousPageUrl);

                    return previousPageUrl;
                }
                catch { }
            }

            return HtmlRenderHelpers.GenerateNavigationUrl(PageIdentifier.Series);
        }

        private SyncManagerSyncOptions GetSyncOptions()
        {
            // A Subscribe target gets a fast sync with nothing forced; every other case forces a
            // full sync of both user data and the article hierarchy.
            if (NavigationManager.Main.Target?.Identifier == PageIdentifier.Subscribe)
            {
                return new SyncManagerSyncOptions()
                {
                    ForceUserDataSync = false,
                    ForceArticleHierarchySync = false,
                    PreferFastSync = true
                };
            }
            else
            {
                return new SyncManagerSyncOptions()
                {
                    ForceUserDataSync = true,
                    ForceArticleHierarchySync = true,
                    PreferFastSync = false
                };
            }
        }

        /// <summary>
        /// Provide ongoing progress when synchronizing with the back-end to fetch
        /// the series/articles, and download critical article resources. This implementation
        /// will update the user's sync status page to show the current status.
        /// </summary>
        private class ArticleHierarchySyncProgress : IProgress<SyncManagerProgress>
        {
            private SynchronizePageViewModel model;

            public ArticleHierarchySyncProgress(SynchronizePageViewModel model)
            {
                this.model = model;
            }

            public void Report(SyncManagerProgress value)
            {
                // A status that matches none of the checks below, such as Running before critical
                // resources are in, keeps SYNC_IN_PROGRESS. For example, Running with
                // CriticalResourcesDownloaded true posts SYNC_IN_PROGRESS_OK_TO_NAVIGATE_AWAY.
                var code = StatusManager.StatusCodes.SYNC_IN_PROGRESS;

                if (value.Status == SyncManagerProgress.SyncStatus.CompletedSuccessfully)
                {
                    code = StatusManager.StatusCodes.DONE;
                }

                if (value.Status == SyncManagerProgress.SyncStatus.SyncError)
                {
                    code = StatusManager.StatusCodes.ERROR;
                }

                if (value.Status == SyncManagerProgress.SyncStatus.UserSessionError)
                {
                    code = StatusManager.StatusCodes.REDIRECT_TO_SIGN_IN;
                }

                // Once the critical resources are downloaded, the user can start using
                // the app instead of waiting on the synchronization status page.
                if (value.Status == SyncManagerProgress.SyncStatus.Running &&
                    value.CriticalResourcesDownloaded == true)
                {
                    code = StatusManager.StatusCodes.SYNC_IN_PROGRESS_OK_TO_NAVIGATE_AWAY;
                }

                // The sync manager's message is posted together with the code on this page's
                // channel.
                StatusManager.PostStatus(new StatusManager.Status(this.model.StatusChannelID, code, value.Message));
            }
        }
    }
}
