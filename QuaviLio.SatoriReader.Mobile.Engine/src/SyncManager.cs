/*
 * Runs the app's ordered synchronization pass: session refresh, pending purchases, user data,
 * external data sources, article hierarchy, supplemental article data and promotions. StartSync
 * launches Sync on a worker task, a SemaphoreSlim lets one pass run at a time, and a timer ticking
 * every 10 seconds starts background passes. Only session, user-data and article-hierarchy
 * failures halt a pass; the other steps log their errors and report OK. Each step skips itself
 * until its minimum interval has passed since its own timestamp, unless the options force it.
 * Progress from the sub-managers arrives through the three IProgress.Report methods and is re-sent
 * as SyncManagerProgress to the current subscriber list.
 */
using QuaviLio.DataSyncFramework;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore;
using QuaviLio.SatoriReader.Mobile.Engine.DataSync;
using QuaviLio.SatoriReader.Mobile.Engine.Import;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    /// <summary>
    /// Acts as the progress sink for the data-sync, article-hierarchy and supplemental-data
    /// managers, so their status messages reach the same subscribers as this class's own step
    /// messages.
    /// </summary>
    public class SyncManager : IProgress<SatoriReaderDataSyncProgress>, IProgress<ArticleHierearchySynchronizationProgress>, IProgress<SupplementalArticleDataSynchronizationProgress>
    {
        #region Private fields

        /// <summary>
        /// Period of the background timer; each tick only checks conditions and may start a sync,
        /// so this is not the sync interval.
        /// </summary>
        private static readonly TimeSpan BACKGROUND_SYNC_HEARTBEAT_INTERVAL = TimeSpan.FromSeconds(10);
        /// <summary>
        /// A session whose LastRefreshed is older than this is refreshed during a sync; e.g. last
        /// refreshed 10:00, checked at 10:30 gives 11:00 &lt; 10:30, false, so no refresh.
        /// </summary>
        private static readonly TimeSpan MIN_SESSION_REFRESH_INTERVAL = TimeSpan.FromMinutes(60);
        /// <summary>
        /// The per-step intervals below work the same way: timestamp plus interval must be earlier
        /// than now, unless the step is forced.
        /// </summary>
        private static readonly TimeSpan MIN_PENDING_PURCHASE_SYNC_ATTEMPT_INTERVAL = TimeSpan.FromMinutes(60);
        private static readonly TimeSpan MIN_USER_DATA_SYNC_INTERVAL = TimeSpan.FromMinutes(60);
        private static readonly TimeSpan MIN_ARTICLE_HIERARCHY_SYNC_INTERVAL = TimeSpan.FromMinutes(60);
        private static readonly TimeSpan MIN_EXTERNAL_DATA_SOURCE_SYNC_INTERVAL = TimeSpan.FromMinutes(60);
        private static readonly TimeSpan MIN_SUPPLEMENTAL_ARTICLE_DATA_SYNC_INTERVAL = TimeSpan.FromMinutes(60);
        /// <summary>
        /// Background ticks with no local changes and no request start a sync only when this long
        /// has passed since the last sync started.
        /// </summary>
        private static readonly TimeSpan MIN_NO_CHANGES_BACKGROUND_SYNC_INTERVAL = TimeSpan.FromMinutes(5);
        private static readonly TimeSpan MIN_PROMOTION_SYNC_INTERVAL = TimeSpan.FromMinutes(60);

        private readonly static string COMPONENT_NAME = "SyncManager";

        #endregion

        #region Dependencies

        private UserManager userManager;
        private SatoriReaderDataSyncManager satoriReaderDataSyncManager;
        private SatoriReaderDataStore datastore;
        private ArticleHierarchyManager articleHierarchyManager;
        private SupplementalArticleDataSyncMananger supplementalArticleDataSyncManager;
        private ISubscriptionManager subscriptionManager;
        private ILogger logger;

        #endregion

        #region Private fields

        /// <summary>
        /// Held in a field so the timer stays referenced for the lifetime of this object; its
        /// callback is BackgroundSyncTimer_Tick.
        /// </summary>
        private Timer backgroundSyncTimer;
        /// <summary>
        /// Set at the start of every pass, successful or not, and used by the background tick's
        /// five-minute check.
        /// </summary>
        private DateTimeOffset whenSyncLastStarted;
        /// <summary>
        /// Set only when a pass reaches the end of the try block, so it stays
        /// DateTimeOffset.MinValue until the first complete sync.
        /// </summary>
        private DateTimeOffset whenSyncLastCompleted;
        /// <summary>
        /// These attempt timestamps start at default(DateTimeOffset), i.e. MinValue, so the first
        /// interval check in each step always passes; they are stamped even when the attempt fails.
        /// </summary>
        private DateTimeOffset whenPendingPurchasesSyncLastAttempted;
        private DateTimeOffset whenExternalDataSourceSyncLastAttempted;
        private DateTimeOffset whenSupplementalArticleDataSyncLastAttempted;
        private DateTimeOffset whenPromotionSyncLastAttempted;
        /// <summary>
        /// Initial count 1: at most one Sync pass holds it, and CurrentCount == 0 is how StartSync
        /// detects a running pass.
        /// </summary>
        private SemaphoreSlim syncSemaphore = new SemaphoreSlim(1);
        /// <summary>
        /// Receivers of the current pass's progress; replaced at the start of each pass and
        /// appended to by callers that find a pass already running.
        /// </summary>
        private List<IProgress<SyncManagerProgress>> progressNotifiers = new List<IProgress<SyncManagerProgress>>();

        #endregion

        #region Public properties

        /// <summary>
        /// Read by the background tick; false makes the tick do nothing unless
        /// BackgroundSyncRequested is set.
        /// </summary>
        public bool BackgroundSyncEnabled { get; set; }

        /// <summary>
        /// A one-shot request: the next tick with network forces both user-data and hierarchy syncs
        /// and clears the flag once a pass has started.
        /// </summary>
        public bool BackgroundSyncRequested { get; set; }

        /// <summary>
        /// Reflects the two sub-managers' own state, not the semaphore, so it can be false while
        /// Sync is in a step that uses neither.
        /// </summary>
        public bool SyncInProgress => satoriReaderDataSyncManager.SyncIsRunning || articleHierarchyManager.DownloadIsInProgress;

        /// <summary>
        /// True once any pass has completed, since whenSyncLastCompleted only moves off MinValue at
        /// the end of a successful Sync.
        /// </summary>
        public bool HasCompletedSyncSuccessfully => whenSyncLastCompleted > DateTimeOffset.MinValue;

        #endregion

        public SyncManager(
            UserManager userManager,
            ISubscriptionManager subscriptionManager,
            SatoriReaderDataSyncManager satoriReaderDataSyncManager,
            ArticleHierarchyManager articleHierarchyManager,
            SatoriReaderDataStore datastore,
            ILogger logger
        )
        {
            this.userManager = userManager;
            this.subscriptionManager = subscriptionManager;
            this.satoriReaderDataSyncManager = satoriReaderDataSyncManager;
            this.articleHierarchyManager = articleHierarchyManager;
            this.datastore = datastore;
            this.logger = logger;
            // The supplemental-data manager is built here from the shared dependencies rather than
            // injected.
            this.supplementalArticleDataSyncManager = new SupplementalArticleDataSyncMananger(articleHierarchyManager, userManager, datastore, logger);

            BackgroundSyncEnabled = false;
            // Due time zero makes the first tick fire at once; it returns early because background
            // sync is still disabled and not requested.
            backgroundSyncTimer = new Timer(BackgroundSyncTimer_Tick, null, TimeSpan.FromSeconds(0), BACKGROUND_SYNC_HEARTBEAT_INTERVAL);
        }

        /// <summary>
        /// Signals cancellation to the three sub-managers; the running Sync pass is not stopped
        /// here, keeps the semaphore and releases it only when it returns through its finally
        /// block.
        /// </summary>
        public void CancelInProgressSyncs(bool disableBackgroundSync)
        {
            logger.LogInfoAsync(COMPONENT_NAME, "Cancelling in-progress syncs...");
            satoriReaderDataSyncManager.CancelInProgressSyncs();
            articleHierarchyManager.CancelInProgressDownloads();
            supplementalArticleDataSyncManager.CancelSync();
            // Passing true also stops the timer from starting further background passes until
            // BackgroundSyncEnabled is set again.
            if (disableBackgroundSync)
            {
                BackgroundSyncEnabled = false;
            }
        }

        public enum StartSyncResult
        {
            Started,
            AlreadyInProgress
        }

        /// <summary>
        /// Returns without waiting for the pass; results arrive only through progress reports. A
        /// second caller during a running pass is added to the current subscriber list instead of
        /// starting another pass.
        /// </summary>
        public StartSyncResult StartSync(SyncManagerSyncOptions options, IProgress<SyncManagerProgress> progress)
        {
            // if semaphore is unavailable, then sync is running...
            if (syncSemaphore.CurrentCount == 0)
            {
                // The caller's receiver joins the running pass, so it hears that pass's remaining
                // messages, including its final status.
                SubscribeToProgress(progress);
                return StartSyncResult.AlreadyInProgress;
            }

            // The task is not awaited or kept; Sync catches its own exceptions and reports them as
            // SyncError.
            Task.Run(async () =>
            {
                await this.Sync(options, progress);
            });

            return StartSyncResult.Started;
        }

        /// <summary>
        /// Runs the steps in a fixed order: user data depends on a valid session from
        /// RefreshUserSession, and purchase processing refreshes the session after success before
        /// user data is pushed. A halting step reports its status and returns at once, so later
        /// steps do not run and whenSyncLastCompleted is not updated.
        /// </summary>
        private async Task Sync(SyncManagerSyncOptions options, IProgress<SyncManagerProgress> progress)
        {
            try
            {
                // The wait happens inside the try so that every exit path, including the halting
                // returns after a failed step, reaches the finally block and frees the semaphore
                // for the next sync. A sync that StartSync started while another was starting
                // waits for it and then runs, so its caller hears a run of its own.
                await syncSemaphore.WaitAsync();

                // Replaces the previous pass's subscribers so listeners of an earlier run do not
                // receive this run's messages.
                StartNewProgressSubscriberGroup(progress);

                await logger.LogInfoAsync(COMPONENT_NAME, "Starting sync.");
                var stopwatch = Stopwatch.StartNew();
                this.whenSyncLastStarted = DateTimeOffset.UtcNow;

                // Offline mode changes only the messages; every step still runs and the
                // network-dependent ones skip themselves.
                var isOfflineMode = false;
                if (!NetworkUtilities.NetworkIsAvailable())
                {
                    UpdateProgress(new SyncManagerProgress("Network not available. Checking offline mode prerequisites...", SyncManagerProgress.SyncStatus.Running));
                    isOfflineMode = true;
                }

                if (await RefreshUserSession() == SyncStepResult.Error)
                {
                    UpdateProgress(new SyncManagerProgress("Could not refresh user session.", SyncManagerProgress.SyncStatus.UserSessionError));
                    await logger.LogInfoAsync(COMPONENT_NAME, "Could not refresh user session. Halting sync.");
                    return;
                }

                // Result ignored: this step reports OK on every path.
                await SyncPendingPurchases(options);

                if (await SyncUserData(options) == SyncStepResult.Error)
                {
                    UpdateProgress(new SyncManagerProgress("Could not sync your user data.", SyncManagerProgress.SyncStatus.SyncError));
                    await logger.LogInfoAsync(COMPONENT_NAME, "Could not sync user data. Halting sync.");
                    return;
                }

                // Result ignored for the same reason; third-party import failures never stop the
                // pass.
                await SyncExternalDataSources(options);

                // Reached even offline, because the hierarchy step can still succeed from already
                // loaded or local data.
                if (await SyncArticleHierarchy(options) == SyncStepResult.Error)
                {
                    UpdateProgress(new SyncManagerProgress("Could not sync article data, and no local data was available.", SyncManagerProgress.SyncStatus.SyncError));
                    await logger.LogInfoAsync(COMPONENT_NAME, "Could not sync article data, and no local data was available. Halting sync.");
                    return;
                }

                await SyncSupplementalArticleData(options);

                await SyncPromotions(options);

                // With no network at the start, a pass that gets this far reports success with the
                // offline message.
                var endStatusMessage = isOfflineMode ? "Proceeding in offline mode." : "Finished sync successfully.";
                UpdateProgress(new SyncManagerProgress(endStatusMessage, SyncManagerProgress.SyncStatus.CompletedSuccessfully));
                this.whenSyncLastCompleted = DateTimeOffset.UtcNow;

                stopwatch.Stop();
                await logger.LogInfoAsync(COMPONENT_NAME, $"Completed sync in {stopwatch.ElapsedMilliseconds} ms.");
            }
            catch (Exception e)
            {
                await logger.LogErrorAsync(e, COMPONENT_NAME, $"Unexpected error during sync.");
                UpdateProgress(new SyncManagerProgress("Could not sync due to an unexpected error.", SyncManagerProgress.SyncStatus.SyncError));
            }
            finally
            {
                // Releases only when the count is zero, so the count never rises above one.
                if (syncSemaphore.CurrentCount == 0)
                {
                    syncSemaphore.Release();
                }
            }
        }

        private enum SyncStepResult
        {
            OK = 0,
            Error = 1
        }

        /// <summary>
        /// Outcomes: no session gives Error; an expired session gives the result of
        /// reauthentication and skips the later checks; otherwise the token is verified once per
        /// process when online, and a stale session is refreshed, with refresh failures tolerated.
        /// </summary>
        private async Task<SyncStepResult> RefreshUserSession()
        {
            UpdateProgress(new SyncManagerProgress("Refreshing user session...", SyncManagerProgress.SyncStatus.Running));
            await logger.LogInfoAsync(COMPONENT_NAME, "Refreshing user session.");

            var session = userManager.CurrentUserSession;

            // if there is no current user session, then exit with error...
            if (session == null)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "There is no session to refresh. Exiting with error.");
                return SyncStepResult.Error;
            }

            // if user session is expired, then attempt to reauthenticate...
            if (session.Expires <= DateTimeOffset.UtcNow)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Session is expired. Attempting to reauthenticate...");
                // On success this returns OK straight away without the verification and refresh
                // checks below.
                var executeReauthenticateResult = await userManager.ReauthenticateSessionAsync();
                if (!executeReauthenticateResult.Success)
                {
                    await logger.LogInfoAsync(COMPONENT_NAME, "Could not re-authenticate. Exiting with error.");
                    return SyncStepResult.Error;
                }

                await logger.LogInfoAsync(COMPONENT_NAME, "Successfully re-authenticated.");
                return SyncStepResult.OK;
            }

            // if this is the first sync of this process, then verify session token with server...
            if (NetworkUtilities.NetworkIsAvailable() && userManager.WhenCurrentUserSessionLastVerified == DateTimeOffset.MinValue)
            {
                var verifyResult = await userManager.VerifySessionTokenAsync(session.Token);
                // A failure flagged as ServerError does not halt the sync; only a non-server
                // failure such as a rejected token does.
                if (!verifyResult.Success && !verifyResult.ServerError)
                {
                    await logger.LogInfoAsync(COMPONENT_NAME, "Could not verify the existing session with the server. Exiting with error.");
                    return SyncStepResult.Error;
                }
            }

            // if user session wasn't recently refreshed, then refresh it...
            if ((session.LastRefreshed + MIN_SESSION_REFRESH_INTERVAL) < DateTimeOffset.UtcNow)
            {
                var executeRefreshResult = await userManager.RefreshSessionAsync();
                if (!executeRefreshResult.Success)
                {
                    // The session has already passed the expiry check, so a failed refresh is
                    // logged and the step still returns OK.
                    await logger.LogInfoAsync(COMPONENT_NAME, "Could not refresh user session. However, the session is valid, so synchronization will continue.");
                }
            }

            await logger.LogInfoAsync(COMPONENT_NAME, "User session was up-to-date or successfully refreshed.");
            return SyncStepResult.OK;
        }

        /// <summary>
        /// Reports OK on every path; the network, interval and fast-sync skips return before the
        /// try, so they do not stamp the attempt time.
        /// </summary>
        private async Task<SyncStepResult> SyncPendingPurchases(SyncManagerSyncOptions options)
        {
            if (!NetworkUtilities.NetworkIsAvailable())
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Network not available...Skipping sync of pending purchases.");
                return SyncStepResult.OK;
            }

            // Pending purchases are forced by the same flag as user data.
            var force = options.ForceUserDataSync;
            var itIsTimeToAttemptSync = (whenPendingPurchasesSyncLastAttempted + MIN_PENDING_PURCHASE_SYNC_ATTEMPT_INTERVAL) < DateTimeOffset.UtcNow;
            if (!(force || itIsTimeToAttemptSync))
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Skipping sync of pending purchases because not enough time has gone by to attempt syncing again.");
                return SyncStepResult.OK;
            }

            // A forced sync ignores PreferFastSync; an unforced fast sync skips this step even
            // when the interval has elapsed.
            if (!force && options.PreferFastSync)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Caller requested fast sync. Skipping sync of pending purchases.");
                return SyncStepResult.OK;
            }

            try
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Attempting to sync pending purchases.");
                // The subscription manager is initialized on every attempt with the current
                // session's user ID and token before pending purchases are processed.
                await subscriptionManager.InitAsync(datastore, userManager.CurrentUserSession.UserID, userManager.CurrentUserSession.Token);
                if (await subscriptionManager.ProcessPendingPurchasesAsync())
                {
                    await logger.LogInfoAsync(COMPONENT_NAME, "Pending purchases successfully synchronized. Refreshing user session.");
                    // reverify the user session...
                    await userManager.RefreshSessionAsync();
                }
            }
            catch (Exception e)
            {
                await logger.LogErrorAsync(e, COMPONENT_NAME, "Unexpected error trying to synchronize pending purchases.");
                // ignore exceptions
            }
            finally
            {
                // Stamped even after an exception, so a failing attempt is not retried until the
                // interval passes or a sync is forced.
                this.whenPendingPurchasesSyncLastAttempted = DateTimeOffset.UtcNow;
            }

            return SyncStepResult.OK;
        }

        /// <summary>
        /// Runs when forced, when the interval since the last successful data sync has elapsed, or
        /// when local changes are waiting, so unsynchronized changes bypass the hourly limit.
        /// Incremental sync comes first, then a full sync; only a failed full sync returns Error.
        /// </summary>
        private async Task<SyncStepResult> SyncUserData(SyncManagerSyncOptions options)
        {
            // Offline the step reports OK so the pass can continue on local data.
            if (!NetworkUtilities.NetworkIsAvailable())
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Network not available...Skipping sync of user data.");
                return SyncStepResult.OK;
            }

            var force = options.ForceUserDataSync;
            var itIsTimeToAttemptSync = (satoriReaderDataSyncManager.WhenLastSuccessfullySynchronized + MIN_USER_DATA_SYNC_INTERVAL) < DateTimeOffset.UtcNow;
            if (!(force || itIsTimeToAttemptSync || satoriReaderDataSyncManager.HasLocalUnsynchronizedChanges))
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Skipping sync of user data because not enough time has gone by to attempt syncing again.");
                return SyncStepResult.OK;
            }

            // PreferFastSync suppresses the step even when local changes exist, unless the sync is
            // forced.
            if (!force && options.PreferFastSync)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Caller requested fast sync. Skipping sync of user data.");
                return SyncStepResult.OK;
            }

            // attempt an incremental (delta) user-data sync...
            var executeIncrementalSyncResult = await satoriReaderDataSyncManager.PerformClientToServerSync(userManager.CurrentUserSession, false, this);
            if (executeIncrementalSyncResult == DataSyncResult.OK)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Incremental data sync succeeded.");
                return SyncStepResult.OK;
            }

            // A network loss during the incremental sync is not escalated to a full sync.
            if (executeIncrementalSyncResult == DataSyncResult.NoNetwork)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Incremental data sync failed, but previously synchronized data is available.");
                return SyncStepResult.OK;
            }

            // if this is either the first sync or if the incremental sync didn't succeed, then attempt a full sync...
            if (await satoriReaderDataSyncManager.PerformClientToServerSync(userManager.CurrentUserSession, true, this) == DataSyncResult.OK)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Full data sync succeeded.");
                return SyncStepResult.OK;
            }

            await logger.LogInfoAsync(COMPONENT_NAME, "Full data sync failed, and no previous sync suceeded. Exiting with error.");
            return SyncStepResult.Error;
        }

        /// <summary>
        /// Always returns OK; import failures are logged and the attempt time is stamped in the
        /// finally block.
        /// </summary>
        private async Task<SyncStepResult> SyncExternalDataSources(SyncManagerSyncOptions options)
        {
            if (!NetworkUtilities.NetworkIsAvailable())
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Network not available...Skipping sync of external data sources.");
                return SyncStepResult.OK;
            }

            var force = options.ForceUserDataSync;
            var itIsTimeToAttemptSync = (whenExternalDataSourceSyncLastAttempted + MIN_EXTERNAL_DATA_SOURCE_SYNC_INTERVAL) < DateTimeOffset.UtcNow;
            if (!(force || itIsTimeToAttemptSync))
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Skipping sync of external data because not enough time has gone by to attempt syncing again.");
                return SyncStepResult.OK;
            }

            if (!force && options.PreferFastSync)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Caller requested fast sync. Skipping sync of external data sources.");
                return SyncStepResult.OK;
            }

            try
            {
                var wkImporter = new WaniKaniImporter();
                var kanshudoImporter = new KanshudoImporter();
                // Both imports start before either is awaited, so they run concurrently;
                // Task.WhenAll rethrows an exception from either, and the catch below logs it.
                var t1 = wkImporter.ImportIfElapsed(userManager.CurrentUserSession.UserID, datastore);
                var t2 = kanshudoImporter.ImportIfElapsed(userManager.CurrentUserSession.UserID, datastore);
                await Task.WhenAll(new Task[] { t1, t2 });
            }
            catch (Exception e)
            {
                await logger.LogErrorAsync(e, COMPONENT_NAME, $"Third-party data sync failed.");
                // do not return an error because still moving forward with the sync...
            }
            finally
            {
                this.whenExternalDataSourceSyncLastAttempted = DateTimeOffset.UtcNow;
            }

            return SyncStepResult.OK;
        }

        /// <summary>
        /// Has no network check of its own: offline, the hierarchy manager's no-network result
        /// decides whether already loaded data is enough. Returning Error here halts the whole
        /// pass.
        /// </summary>
        private async Task<SyncStepResult> SyncArticleHierarchy(SyncManagerSyncOptions options)
        {
            await logger.LogInfoAsync(COMPONENT_NAME, "Starting sync of article hierarchy.");

            var force = options.ForceArticleHierarchySync;
            var whenLastSuccessfullySynchronized = articleHierarchyManager.WhenLastSuccessfullySynchronized;
            // Uses the manager's last successful sync time, not an attempt time, so failed syncs
            // are retried on the next pass.
            var itIsTimeToAttemptSync = (whenLastSuccessfullySynchronized + MIN_ARTICLE_HIERARCHY_SYNC_INTERVAL) < DateTimeOffset.UtcNow;
            if (!(force || itIsTimeToAttemptSync))
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Skipping sync of article hierarchy because not enough time has gone by to attempt syncing again.");
                return SyncStepResult.OK;
            }

            // A fast sync is skipped only when the hierarchy is already loaded, so a first fast
            // sync still loads articles.
            if (!force && options.PreferFastSync && SatoriReaderEngine.Current.ArticleHierarchy.IsLoaded)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Caller requested fast sync. Skipping sync of article hierarchy.");
                return SyncStepResult.OK;
            }

            try
            {
                // The stored string is parsed with a fall back to the default setting when it is
                // missing or not a valid enum value.
                var deviceDownloadSettingString = await datastore.DeviceSettings.GetDevicePreferenceAsync(Constants.Preferences.DEVICE_CONTENT_DOWNLOAD_SETTING, Constants.Defaults.DEVICE_CONTENT_DOWNLOAD_SETTING.ToString());
                var deviceDownloadSetting = EnumUtilities.ParseOrDefault<DeviceDownloadSetting>(deviceDownloadSettingString, Constants.Defaults.DEVICE_CONTENT_DOWNLOAD_SETTING);

                // Anything other than a parsable "true" or "false" leaves the purge flag false.
                var optionalContentPurgeSettingString = await datastore.DeviceSettings.GetDevicePreferenceAsync(Constants.Preferences.DEVICE_CONTENT_OPTIONAL_FILE_PURGE_REQUESTED, "false");
                bool optionalContentPurgeSetting = false;
                if (bool.TryParse(optionalContentPurgeSettingString, out var _optionalContentPurgeSetting))
                {
                    optionalContentPurgeSetting = _optionalContentPurgeSetting;
                }

                var favorites = await datastore.UserSettings.GetFavoriteSeriesCodesAsync(userManager.CurrentUserSession.UserID);
                var bookmarks = await datastore.UserSettings.GetArticleInstanceBookmarksAsync(userManager.CurrentUserSession.UserID);

                // Collects the inputs for the hierarchy sync: session, subscription state,
                // download setting, favorite series codes, bookmarked article codes and the purge
                // request.
                var opts = new ArticleHierarchySynchronizationOptions
                {
                    Session = userManager.CurrentUserSession,
                    HasActiveSubscription = userManager.CurrentUserSession.HasActiveSubscription,
                    DeviceDownloadSetting = deviceDownloadSetting,
                    FavoriteSeriesCodes = favorites,
                    BookmarkedInstanceCodes = bookmarks.Select(b => b.ArticleCode).ToList(),
                    PurgeResourcesNotRequiredByCurrentDeviceSettings = optionalContentPurgeSetting
                };

                var articleHierarchySyncResult = await articleHierarchyManager.SynchronizeArticleHierarchyAsync(opts, this);
                // No network is acceptable only if a hierarchy is already loaded in memory.
                if (articleHierarchySyncResult.Type == ArticleHierarchySynchronizationResultType.NoNetworkError)
                {
                    if (articleHierarchyManager.IsLoaded)
                    {
                        await logger.LogInfoAsync(COMPONENT_NAME, "Sync failed with no-network error, but hierarchy reports loaded.");
                        return SyncStepResult.OK;
                    }
                    else
                    {
                        await logger.LogInfoAsync(COMPONENT_NAME, "Sync failed with no-network error, and hierarchy is not loaded. Exiting with error.");
                        return SyncStepResult.Error;
                    }
                }
                else if (articleHierarchySyncResult.Type == ArticleHierarchySynchronizationResultType.OtherError)
                {
                    if (await articleHierarchyManager.InitializeFromLocalAsync() == ArticleHierarchyManager.InitializationResultType.Success)
                    {
                        await logger.LogInfoAsync(COMPONENT_NAME, "Sync failed for another reason, but loading hierarchy from local succeeded.");
                        return SyncStepResult.OK;
                    }
                    else
                    {
                        await logger.LogInfoAsync(COMPONENT_NAME, "Could not sync hierarchy and could not load it from local. Exiting with error.");
                        return SyncStepResult.Error;
                    }
                }

                await logger.LogInfoAsync(COMPONENT_NAME, "Article hierarchy successfully synchronized.");

                // The purge request is cleared only after a successful sync, so a failed sync
                // keeps it for the next pass.
                await datastore.DeviceSettings.SetDevicePreferenceAsync(Constants.Preferences.DEVICE_CONTENT_OPTIONAL_FILE_PURGE_REQUESTED, "false");

                return SyncStepResult.OK;
            }
            catch (Exception e)
            {
                // Any exception, including from settings reads or a missing session, halts the
                // whole pass.
                await logger.LogErrorAsync(e, COMPONENT_NAME, $"Article hierarachy sync failed. Exiting with error.");
                return SyncStepResult.Error;
            }
        }

        /// <summary>
        /// Always returns OK; errors from the supplemental manager are logged and the attempt time
        /// is still stamped.
        /// </summary>
        private async Task<SyncStepResult> SyncSupplementalArticleData(SyncManagerSyncOptions options)
        {
            if (!NetworkUtilities.NetworkIsAvailable())
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Network not available...Skipping sync of supplemental article data.");
                return SyncStepResult.OK;
            }

            // base decision on the whether the article hierarchy sync was forced or not...
            var force = options.ForceArticleHierarchySync || options.ForceArticleHierarchySync;
            var itIsTimeToAttemptSync = (whenSupplementalArticleDataSyncLastAttempted + MIN_SUPPLEMENTAL_ARTICLE_DATA_SYNC_INTERVAL) < DateTimeOffset.UtcNow;
            if (!(force || itIsTimeToAttemptSync))
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Skipping sync of supplemental article data because not enough time has gone by to attempt syncing again.");
                return SyncStepResult.OK;
            }

            if (!force && options.PreferFastSync)
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Caller requested fast sync. Skipping sync of supplemental article data.");
                return SyncStepResult.OK;
            }

            try
            {
                // This manager is passed as the progress receiver, so supplemental progress
                // appears as Running messages.
                await supplementalArticleDataSyncManager.StartSync(this);
            }
            catch (Exception e)
            {
                await logger.LogErrorAsync(e, COMPONENT_NAME, $"Could not sync supplemental article data.");
            }
            finally
            {
                this.whenSupplementalArticleDataSyncLastAttempted = DateTimeOffset.UtcNow;
            }

            return SyncStepResult.OK;
        }

        /// <summary>
        /// The first try covers only the preconditions: each early return gives OK without stamping
        /// the attempt time, and its empty catch drops any exception so execution falls through to
        /// the download. The second try makes the server's promotion list the local set and stamps
        /// the time in its finally block whether it succeeds or throws.
        /// </summary>
        private async Task<SyncStepResult> SyncPromotions(SyncManagerSyncOptions options)
        {
            try
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Starting website status sync.");

                if (!NetworkUtilities.NetworkIsAvailable())
                {
                    await logger.LogInfoAsync(COMPONENT_NAME, "Network not available...Skipping sync of website status data.");
                    return SyncStepResult.OK;
                }

                var itIsTimeToAttemptSync = (whenPromotionSyncLastAttempted + MIN_PROMOTION_SYNC_INTERVAL) < DateTimeOffset.UtcNow;
                if (!itIsTimeToAttemptSync)
                {
                    await logger.LogInfoAsync(COMPONENT_NAME, "Skipping sync of website status data because not enough time has gone by to attempt syncing again.");
                    return SyncStepResult.OK;
                }

                // Null-conditional access treats a missing user manager, session or token alike,
                // ending the step quietly.
                if (userManager?.CurrentUserSession?.Token == null)
                {
                    await logger.LogInfoAsync(COMPONENT_NAME, "User session was unexpectedly null. Stopping website status data sync.");
                    return SyncStepResult.OK;
                }
            }
            catch {; }

            try
            {
                var stopwatch = Stopwatch.StartNew();
                var json = await NetworkUtilities.ApiGetAsync(NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/api/promotions/current"), userManager.CurrentUserSession.Token);
                // The response is read as a WebApiResult wrapping a list of Promotion; a null
                // result or list throws here and is caught below.
                var result = JsonConvert.DeserializeObject<WebApiResult<List<Promotion>>>(json);
                SatoriReaderEngine engine = SatoriReaderEngine.Current;


                // add/update to local database
                foreach (var webPromotion in result.Result)
                {
                    await datastore.Promotions.AddOrUpdatePromotionAsync(webPromotion);
                }

                // if any local database entries are no longer on the server, delete them...
                var localPromotions = await datastore.Promotions.GetPromotionsAsync();
                // Codes are compared trimmed and lower-cased, e.g. server " Spring " becomes key
                // "spring" and keeps local "spring", while local "autumn" is deleted. Two server
                // promotions with the same normalized code make ToDictionary throw, and the catch
                // turns that into OK.
                var serverPromotions = result.Result.ToDictionary(p => p.Code.Trim().ToLowerInvariant());
                // Where is lazy, so the filter runs as the loop below enumerates it.
                var promotionsToDelete = localPromotions.Where(p => !serverPromotions.ContainsKey(p.Code.Trim().ToLowerInvariant()));
                foreach (var promotionToDelete in promotionsToDelete)
                {
                    await engine.DataStore.Promotions.DeletePromotionAsync(promotionToDelete.Code);
                }

                // new set from database
                var promotions = await datastore.Promotions.GetPromotionsAsync();

                // ensure we have all requested media resources...
                foreach (var promotion in promotions)
                {
                    // Only active promotions get their resources downloaded; files already present
                    // are not downloaded again.
                    if (promotion.IsActive)
                    {
                        foreach (var webResource in promotion.WebResources)
                        {
                            var mobileFilename = MobilePromotionUtilities.TransformWebResourceNameToMobileFileName(webResource);
                            if (!await engine.FileManager.FileExistsAsync(mobileFilename, Constants.Directories.PROMOTION_WEB_RESOURCES_DIRECTORY_NAME))
                            {
                                // The whole file is downloaded into memory and then written under
                                // the mobile file name in the promotions directory.
                                var bytes = await NetworkUtilities.DownloadFileAsync(webResource, null);
                                await engine.FileManager.WriteAllBytesAsync(bytes, mobileFilename, Constants.Directories.PROMOTION_WEB_RESOURCES_DIRECTORY_NAME);
                            }
                        }
                    }
                }

                // purge other media resources...
                var mobileResources = (await engine.FileManager.GetFilesAsync(Constants.Directories.PROMOTION_WEB_RESOURCES_DIRECTORY_NAME)).Select(i => new FileInfo(i).Name);
                // Keys are mobile file names of distinct active resources, lower-cased before the
                // name transform; two resources that map to the same key make ToDictionary throw,
                // ending the step through the catch.
                var activePromotionWebResources = promotions.Where(p => p.IsActive).SelectMany(p => p.WebResources).Distinct().ToDictionary(i => MobilePromotionUtilities.TransformWebResourceNameToMobileFileName(i.ToLowerInvariant()));
                // Any file whose lower-cased name is not a key is purged, including resources of
                // inactive or deleted promotions.
                var mediaResourcesToPurge = mobileResources.Where(i => !activePromotionWebResources.ContainsKey(i.ToLowerInvariant()));
                foreach (var mediaResourceToPurge in mediaResourcesToPurge)
                {
                    // The file name from the directory listing is passed through the name
                    // transform again before deletion.
                    var mobileFilename = MobilePromotionUtilities.TransformWebResourceNameToMobileFileName(mediaResourceToPurge);
                    await engine.FileManager.DeleteFileAsync(mobileFilename, Constants.Directories.PROMOTION_WEB_RESOURCES_DIRECTORY_NAME);
                }

                stopwatch.Stop();
                await logger.LogInfoAsync(COMPONENT_NAME, "Finished website status sync in {0} ms.", stopwatch.ElapsedMilliseconds);

                return SyncStepResult.OK;
            }
            catch (Exception e)
            {
                await logger.LogErrorAsync(e, COMPONENT_NAME, $"Unexpected error in website status sync.");
                // do not return an error because still moving forward with the sync...

                return SyncStepResult.OK;
            }
            finally
            {
                // Stamped after success or failure, so the next attempt waits the full interval.
                this.whenPromotionSyncLastAttempted = DateTimeOffset.UtcNow;
            }
        }

        /// <summary>
        /// Called on a timer thread every 10 seconds. A pass starts only when background sync is
        /// enabled or requested, the network is up, and there are local changes, a request, or five
        /// minutes since the last start; e.g. last start 10:00, a quiet tick at 10:04:50 returns
        /// and one at 10:05:10 starts a pass.
        /// </summary>
        private void BackgroundSyncTimer_Tick(object state)
        {
            try
            {
                // if background sync is neither enabled nor requested, stop...
                if (!this.BackgroundSyncEnabled && !this.BackgroundSyncRequested)
                {
                    return;
                }

                // if the network isn't available, stop...
                if (!NetworkUtilities.NetworkIsAvailable())
                {
                    return;
                }

                var hasLocalUnsyncedChanges = satoriReaderDataSyncManager.HasLocalUnsynchronizedChanges;
                // Measured from the last start, not the last completion, so failed or halting
                // passes also delay the next quiet check.
                var enoughTimeHasPassedSinceLastSyncCheck = (this.whenSyncLastStarted + MIN_NO_CHANGES_BACKGROUND_SYNC_INTERVAL) < DateTimeOffset.UtcNow;

                // if there are no local changes and no requested sync and it's not yet time to check again, stop...
                if (!(hasLocalUnsyncedChanges || this.BackgroundSyncRequested || enoughTimeHasPassedSinceLastSyncCheck))
                {
                    return;
                }

                // An unrequested background pass forces nothing, so each step's own interval still
                // applies.
                var options = new SyncManagerSyncOptions
                 {
                    ForceUserDataSync = false,
                    ForceArticleHierarchySync = false
                };
                if (this.BackgroundSyncRequested)
                {
                    options.ForceArticleHierarchySync = true;
                    options.ForceUserDataSync = true;
                }

                // The request is cleared only when a pass actually starts; during a running pass
                // it stays set and is tried again on a later tick. A null receiver means this pass
                // starts with an empty subscriber list, though callers can still join through
                // StartSync.
                if (this.StartSync(options, null) == StartSyncResult.Started)
                {
                    this.BackgroundSyncRequested = false;
                }
            }
            catch (Exception e)
            {
                // The tick is synchronous, so the log call is waited on before the callback
                // returns.
                logger.LogErrorAsync(e, COMPONENT_NAME, $"Unexpected error during background sync.").Wait();
            }
        }

        #region Sync subscription management

        /// <summary>
        /// Reports go to a snapshot of the list taken by ToArray, so a subscriber added during
        /// reporting hears only later messages; null entries are skipped.
        /// </summary>
        private void UpdateProgress(SyncManagerProgress progress)
        {
            var notifier = progressNotifiers.ToArray();
            foreach (var n in notifier)
            {
                if (n != null)
                {
                    n.Report(progress);
                }
            }
        }

        /// <summary>
        /// Null is ignored and a receiver already in the list is not added twice, so it hears each
        /// message once.
        /// </summary>
        private void SubscribeToProgress(IProgress<SyncManagerProgress> progress)
        {
            if (progress != null)
            {
                lock (progressNotifiers)
                {
                    if (!progressNotifiers.Contains(progress))
                    {
                        progressNotifiers.Add(progress);
                    }
                }
            }
        }

        /// <summary>
        /// Clears all earlier receivers and starts the list with this pass's receiver, or leaves it
        /// empty when that receiver is null.
        /// </summary>
        private void StartNewProgressSubscriberGroup(IProgress<SyncManagerProgress> progress)
        {
            lock (progressNotifiers)
            {
                this.progressNotifiers.Clear();
                if (progress != null)
                {
                    this.progressNotifiers.Add(progress);
                }
            }
        }

        #endregion

        #region Progress subscribers

        /// <summary>
        /// Data-sync progress is forwarded with status Running.
        /// </summary>
        public void Report(SatoriReaderDataSyncProgress value)
        {
            UpdateProgress(new SyncManagerProgress(value.StatusMessage, SyncManagerProgress.SyncStatus.Running));
        }

        public void Report(ArticleHierearchySynchronizationProgress value)
        {
            // The third argument is true when no critical resources remain, e.g.
            // CriticalResourcesRemaining 0 gives true and 3 gives false; the overall status stays
            // Running either way.
            var syncIsComplete = (value.CriticalResourcesRemaining == 0);
            UpdateProgress(new SyncManagerProgress(value.StatusMessage, SyncManagerProgress.SyncStatus.Running, syncIsComplete));
        }

        /// <summary>
        /// Supplemental progress is forwarded the same way, with status Running.
        /// </summary>
        public void Report(SupplementalArticleDataSynchronizationProgress value)
        {
            UpdateProgress(new SyncManagerProgress(value.StatusMessage, SyncManagerProgress.SyncStatus.Running));
        }

        #endregion
    }
}
