/*
 * Keeps a local copy of the article hierarchy manifest (series, their sets and the sets'
 * instances) and the artwork, audio and content files it references. Lookups are served from
 * in-memory indexes. CreateAsync builds the manager and tries a local load through
 * InitializeFromLocalAsync, which fills the flat lists and code-keyed dictionaries that the lookup
 * methods read. SynchronizeArticleHierarchyAsync fetches the manifest with a cache-aware request,
 * saves it and reloads from disk. It then runs an inventory that rates every file as required,
 * optional or not allowed, and as present or stale. Cleanup of unwanted files runs before
 * downloads, which run up to ten at a time with artwork first; each saved file gets a '.chk'
 * sidecar holding the server checksum, which later inventories compare.
 */
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public class ArticleHierarchyManager
    {
        /// <summary>
        /// Manifest file name. Both the local load and the sync look for it inside the hierarchy
        /// directory, so the two must stay in step.
        /// </summary>
        readonly string ARTICLE_HIERARCHY_FILENAME = "article-hierarchy.json";
        readonly string ARTICLE_HIERARCHY_API_SERVER_PATH = "/api/article-hierarchy";
        /// <summary>
        /// Instance path formats are filled in with string.Format; for example, code "abc123" gives
        /// "/api/articles/abc123/content". NetworkUtilities then makes the path fully qualified
        /// before it is requested.
        /// </summary>
        readonly string ARTICLE_INSTANCE_CONTENT_API_SERVER_PATH_FORMAT = "/api/articles/{0}/content";
        readonly string ARTICLE_INSTANCE_AUDIO_URL_RETRIEVAL_API_SERVER_PATH_FORMAT = "/api/urls/audio/articles/download/{0}";
        readonly string COMPONENT_NAME = "ArticleHierarchyManager";
        /// <summary>
        /// Number of leading sets per series, taken in Order, whose artwork is required even under
        /// the None or FavoritesAndBookmarks setting. With 1, only the set at index 0 qualifies.
        /// </summary>
        readonly int ALWAYS_DOWNLOAD_EPISODE_ARTWORK_FOR_FIRST_N_EPISODES_PER_SERIES = 1;

        ISimpleFileManager fileManager;
        IKeyValueDataStore datastore;
        ILogger logger;

        /// <summary>
        /// Parsed manifest, which also supplies the image URL prefixes that downloads use. It is
        /// assigned only after a successful local load, which is what IsLoaded reports.
        /// </summary>
        ArticleHierarchy articleHierarchy;
        /// <summary>
        /// Flat lists of every series, set and instance, built from the hierarchy in one pass. The
        /// public list properties return copies built from these lists.
        /// </summary>
        List<ArticleSeries> articleSeries;
        List<ArticleSet> articleSets;
        List<ArticleInstance> articleInstances;
        /// <summary>
        /// Code-keyed indexes over the same objects as the flat lists, so a flag set through them,
        /// such as ImageIsAvailableLocally, changes the cached objects. They stay null until a load
        /// builds them.
        /// </summary>
        Dictionary<string, ArticleSeries> articleSeriesByCode;
        Dictionary<string, ArticleSet> articleSetsByCode;
        Dictionary<string, ArticleInstance> articleInstancesByCode;

        /// <summary>
        /// Token source for the current download run. Each call to
        /// DownloadMissingOrChangedResources replaces it, and that run's using block disposes it.
        /// </summary>
        CancellationTokenSource downloadCancellationSource;

        /// <summary>
        /// Outcome of InitializeFromLocalAsync: NotFound when no saved manifest exists, and Error
        /// when reading or parsing it throws.
        /// </summary>
        public enum InitializationResultType
        {
            Success,
            NotFound,
            Error
        }

        public bool IsLoaded
        {
            get
            {
                return articleHierarchy != null;
            }
        }

        /// <summary>
        /// True only while DownloadMissingOrChangedResources is running. CancelInProgressDownloads
        /// checks it before touching the token source.
        /// </summary>
        public bool DownloadIsInProgress { get; private set; }

        /// <summary>
        /// Stays at its default value until a sync completes every stage; early returns and
        /// exceptions leave it unchanged.
        /// </summary>
        public DateTimeOffset WhenLastSuccessfullySynchronized { get; private set; }

        /// <summary>
        /// Private so that construction goes through CreateAsync, which also attempts the local
        /// load.
        /// </summary>
        private ArticleHierarchyManager(ISimpleFileManager fileManager, IKeyValueDataStore datastore, ILogger logger)
        {
            this.fileManager = fileManager;
            this.datastore = datastore;
            this.logger = logger;
        }

        /// <summary>
        /// The load result is not checked, so the returned manager may report IsLoaded as false
        /// when no usable saved manifest exists. Lookups that index the code dictionaries directly
        /// need a loaded manager.
        /// </summary>
        public static async Task<ArticleHierarchyManager> CreateAsync(ISimpleFileManager fileManager, IKeyValueDataStore datastore, ILogger logger)
        {
            ArticleHierarchyManager manager = new ArticleHierarchyManager(fileManager, datastore, logger);
            await manager.InitializeFromLocalAsync();
            return manager;
        }

        /// <summary>
        /// Reads the saved manifest, rebuilds its links and indexes, and only then assigns
        /// articleHierarchy, so a failure part-way leaves the previously loaded hierarchy in that
        /// field. The sync calls this again after saving a new manifest.
        /// </summary>
        internal async Task<InitializationResultType> InitializeFromLocalAsync()
        {
            await logger.LogInfoAsync(COMPONENT_NAME, "Initializing from local.");

            // See if we can find the last saved hierarchy file. If not, bail out.
            if (!await fileManager.FileExistsAsync(ARTICLE_HIERARCHY_FILENAME, new string[] { Constants.Directories.ARTICLE_HIERARCHY_DIRECTORY_NAME }))
            {
                await logger.LogInfoAsync(COMPONENT_NAME, "Could not initialize from local because the file did not exist.");
                return InitializationResultType.NotFound;
            }

            try
            {
                // Attempt to deserialize the hierarchy object from the locally saved data.
                string json = await fileManager.ReadAllTextAsync(ARTICLE_HIERARCHY_FILENAME, new string[] { Constants.Directories.ARTICLE_HIERARCHY_DIRECTORY_NAME });
                ArticleHierarchy hierarchy = JsonConvert.DeserializeObject<ArticleHierarchy>(json);
                hierarchy.InitializeParentPointers();

                // Built before articleHierarchy is set. Duplicate or null codes make ToDictionary
                // throw, and the catch below reports that as Error.
                InitializeQuickAccessCollections(hierarchy.ArticleSeries);

                articleHierarchy = hierarchy;

                // Finished.
                await logger.LogInfoAsync(COMPONENT_NAME, "Successfully initialized hierarchy from local.");
                return InitializationResultType.Success;
            }
            catch (Exception ex)
            {
                // Any exception, including unreadable JSON or a null deserialization result, is
                // logged and mapped to Error rather than rethrown.
                await logger.LogErrorAsync(ex, COMPONENT_NAME, "Could not initialize from local.");
                return InitializationResultType.Error;
            }
        }

        /// <summary>
        /// Synchronize the local state of all article hierarchy files. The hierarchy file is retrieved from the server unless it is present locally and unchanged.
        /// If any new files are available, they are downloaded. If any local files are no longer allowed, or no longer required by the current device settings
        /// (if the option is specified), they will be deleted.
        /// This should not be called on the UI thread.
        /// </summary>
        internal async Task<ArticleHierarchySynchronizationResult> SynchronizeArticleHierarchyAsync(
            ArticleHierarchySynchronizationOptions options,
            IProgress<ArticleHierearchySynchronizationProgress> progress)
        {
            // Every return path below sets Type. Only the manifest retrieval failure also records
            // the URL in ErrorUrls.
            ArticleHierarchySynchronizationResult syncResult = new ArticleHierarchySynchronizationResult();

            // Checked outside the try, so this path returns NoNetworkError without touching files
            // or the server.
            if (!NetworkUtilities.NetworkIsAvailable())
            {
                syncResult.Type = ArticleHierarchySynchronizationResultType.NoNetworkError;
                ReportProgress(progress, "Could not synchronize because there was no network connection.");
                await logger.LogInfoAsync(COMPONENT_NAME, "Could not synchronize because there was no network connection. Exiting.");
                return syncResult;
            }

            try
            {
                // Get the hierarchy file from the server
                ReportProgress(progress, "Retrieving content manifest...");
                // When no saved manifest exists, the request is forced so that the cache layer
                // cannot answer Unchanged for a file that is not on disk.
                bool hierarchyFileExists = await fileManager.FileExistsAsync(ARTICLE_HIERARCHY_FILENAME, new string[] { Constants.Directories.ARTICLE_HIERARCHY_DIRECTORY_NAME });
                string url = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl(ARTICLE_HIERARCHY_API_SERVER_PATH);
                GetWebResourceResult getWebResourceResponse = await CacheableWebResource.GetCacheableWebResourceAsync(
                    userID: null,
                    url: url,
                    force: !hierarchyFileExists,
                    datastore: this.datastore);

                // DoesNotExist and Error both end the sync as OtherError with the manifest URL
                // listed, and local files are left as they were.
                if (getWebResourceResponse.Result == GetWebResourceResultType.DoesNotExist || getWebResourceResponse.Result == GetWebResourceResultType.Error)
                {
                    syncResult.Type = ArticleHierarchySynchronizationResultType.OtherError;
                    syncResult.ErrorUrls.Add(url);
                    ReportProgress(progress, "Could not not retrieve content manifest from the server for an unknown reason.");
                    await logger.LogInfoAsync(COMPONENT_NAME, "Could not retrieve content manifest from the server for an unknown reason.");
                    return syncResult;
                }

                // If the file is unchanged, then that is OK. The current file is still valid.
                if (getWebResourceResponse.Result == GetWebResourceResultType.Unchanged)
                {
                    // Unchanged is only usable when a saved copy exists. The existence check ran
                    // before the request, so the file could have disappeared in between.
                    if (hierarchyFileExists)
                    {
                        await logger.LogInfoAsync(COMPONENT_NAME, "The content manifest is present locally and up-to-date.");
                    }
                    else
                    {
                        // LOGIC ERROR: if, somehow, the locally saved file went missing in between our check
                        // and the HTTP request, the server will assume that the 'unchanged' response is
                        // valid. In that case, we need to fail out.
                        await logger.LogInfoAsync(COMPONENT_NAME, "The content manifest was not present locally, but it was not retrieved from the server. Exiting.");
                        syncResult.Type = ArticleHierarchySynchronizationResultType.OtherError;
                        return syncResult;
                    }
                }
                // If the file was changed to return the latest file, save that file locally to override
                // any existing locally saved copy.
                else
                {
                    // Any other result carries new bytes, which replace the saved manifest.
                    await logger.LogInfoAsync(COMPONENT_NAME, "Retrieved latest content manifest. Saving locally.");
                    // The whole byte array is decoded as UTF-8 and stored as text, so
                    // InitializeFromLocalAsync reads it back the same way.
                    string json = Encoding.UTF8.GetString(getWebResourceResponse.Content, 0, getWebResourceResponse.Content.Length);
                    await fileManager.WriteAllTextAsync(json, ARTICLE_HIERARCHY_FILENAME, new string[] { Constants.Directories.ARTICLE_HIERARCHY_DIRECTORY_NAME });
                    // LOGIC NOTE: After we get here, the locally saved hierarchy file is definitely current.
                }

                // Initialize our data from the local hierarchy file.
                if (await InitializeFromLocalAsync() != InitializationResultType.Success)
                {
                    // The in-memory hierarchy is rebuilt from the saved file in both the Unchanged
                    // branch and the new-content branch, so memory and disk agree before the
                    // inventory. Cleanup then runs before downloads because it sets IsPresent to
                    // false on deleted items, which keeps them out of the download selection's
                    // present-but-stale case.
                    throw new Exception("Could not load article hierarchy data.");
                }

                // Now that we have the updated hierarchy file, we need to figure out what resources we need to keep.
                ReportProgress(progress, "Looking for missing or changed files...");

                // Get the list of all currently required files.
                var inventoryResult = await InventoryAsync(articleHierarchy.ArticleSeries, options);

                // Clean up unrequired resources.
                await CleanUpNoLongerNeededResources(inventoryResult, options, progress);

                // Download non-existing or out-of-date resources.
                await DownloadMissingOrChangedResources(inventoryResult, options, progress);

                // Finished!
                syncResult.Type = ArticleHierarchySynchronizationResultType.Updated;
                // Reached only when inventory, cleanup and downloads have all returned. Individual
                // download failures are logged inside the download helpers and do not stop the
                // sync from getting here.
                WhenLastSuccessfullySynchronized = DateTimeOffset.UtcNow;
                await logger.LogInfoAsync(COMPONENT_NAME, "Finished article hierarchy sync.");
                return syncResult;
            }
            catch (Exception ex)
            {
                // Exceptions from any stage, including a failed reload, become OtherError, and
                // ErrorUrls stays empty on this path.
                await logger.LogErrorAsync(ex, COMPONENT_NAME, "Exception while synchronizing article hierarchy.");
                return new ArticleHierarchySynchronizationResult() { Type = ArticleHierarchySynchronizationResultType.OtherError };
            }
        }

        /// <summary>
        /// Cancels the token shared by all running download tasks. The download loop also stops
        /// starting new items once it sees the cancellation.
        /// </summary>
        public void CancelInProgressDownloads()
        {
            // The field keeps the last source after its run ends, so the in-progress flag is what
            // prevents cancelling a finished run.
            if (downloadCancellationSource != null && DownloadIsInProgress)
            {
                try
                {
                    // Cancel can throw ObjectDisposedException if the using block disposed the
                    // source between the check above and this call.
                    downloadCancellationSource.Cancel();
                }
                catch (ObjectDisposedException)
                {
                    // Ignore this. It just means we already cancelled.
                }
            }
        }

        /// <summary>
        /// Each get builds a new list of Copy results, so callers cannot change the manager's own
        /// lists. Every get repeats the full copy.
        /// </summary>
        public List<ArticleSeries> ArticleSeries
        {
            get { return CopyCollection(articleSeries); }
        }

        public List<ArticleSet> ArticleSets
        {
            get { return CopyCollection(articleSets); }
        }

        public List<ArticleInstance> ArticleInstances
        {
            get { return CopyCollection(articleInstances); }
        }

        /// <summary>
        /// Returns a copy of the cached series, or null for an unknown code. The dictionary is used
        /// without a null check, so the manager must be loaded.
        /// </summary>
        public ArticleSeries GetArticleSeries(string code)
        {
            if (articleSeriesByCode.ContainsKey(code))
            {
                return articleSeriesByCode[code].Copy();
            }
            return null;
        }

        public ArticleSet GetArticleSet(string code)
        {
            if (articleSetsByCode.ContainsKey(code))
            {
                return articleSetsByCode[code].Copy();
            }
            return null;
        }

        /// <summary>
        /// Local-only form. It never goes to the web, and Content is only filled from a file
        /// already in storage.
        /// </summary>
        public async Task<ArticleInstance> GetArticleInstanceAsync(string code, bool includeContent = false)
        {
            return await GetArticleInstanceAsync(code, includeContent, false, false, null);
        }

        /// <summary>
        /// Returns null for an unknown code; otherwise it works on a copy, so setting Content never
        /// alters the cached instance. Content comes from the local file, from a fresh download
        /// when allowed, or is set to null. When requested, audio is fetched independently of
        /// includeContent, and only if its file is missing.
        /// </summary>
        public async Task<ArticleInstance> GetArticleInstanceAsync(string code, bool includeContent, bool retrieveContentFromWebIfNotPresentLocally, bool retrieveAudioFromWebIfNotPresentLocally, string sessionToken)
        {
            if (!articleInstancesByCode.ContainsKey(code))
            {
                return null;
            }

            ArticleInstance instance = articleInstancesByCode[code].Copy();
            if (includeContent)
            {
                string contentFilename = GetContentFilename(code);
                bool contentFilePresent = await fileManager.FileExistsAsync(contentFilename, new string[] { Constants.Directories.CONTENT_DIRECTORY_NAME });

                if (contentFilePresent)
                {
                    instance.Content = await fileManager.ReadAllTextAsync(contentFilename, new string[] { Constants.Directories.CONTENT_DIRECTORY_NAME });
                }
                else if ((!contentFilePresent) && retrieveContentFromWebIfNotPresentLocally)
                {
                    // DownloadContentFileAsync logs and swallows its own errors, so a failed
                    // download surfaces here as an exception from the read that follows.
                    await DownloadContentFileAsync(instance.Code, instance.ContentChecksum, instance.ArticleSet.IsFreeContent, sessionToken, CancellationToken.None);
                    instance.Content = await fileManager.ReadAllTextAsync(contentFilename, new string[] { Constants.Directories.CONTENT_DIRECTORY_NAME });
                }
                else
                {
                    instance.Content = null;
                }
            }
            if (retrieveAudioFromWebIfNotPresentLocally)
            {
                await DownloadArticleInstanceAudioIfNotPresentAsync(code, sessionToken);
            }
            return instance;
        }

        /// <summary>
        /// Reads the cached instance directly without copying, since only a string is returned.
        /// Returns null for an unknown code.
        /// </summary>
        public string GetArticleInstanceContentChecksum(string code)
        {
            if (!articleInstancesByCode.ContainsKey(code))
            {
                return null;
            }

            ArticleInstance instance = articleInstancesByCode[code];
            return instance.ContentChecksum;
        }

        public string GetAudioCrossLinkedBaseArticleInstanceCode(string code)
        {
            if (!articleInstancesByCode.ContainsKey(code))
            {
                return null;
            }

            ArticleInstance instance = articleInstancesByCode[code];
            return instance.AudioCrossLinkedBaseInstanceCode;
        }

        /// <summary>
        /// Unknown codes are ignored. Only file existence is checked, so a present but outdated
        /// audio file is kept; the batch sync is where checksums are compared.
        /// </summary>
        public async Task DownloadArticleInstanceAudioIfNotPresentAsync(string code, string sessionToken)
        {
            if (!HasArticleInstance(code))
            {
                return;
            }

            ArticleInstance instance = articleInstancesByCode[code].Copy();
            bool audioFilePresent = await fileManager.FileExistsAsync(instance.AudioFilename, new string[] { Constants.Directories.AUDIO_DIRECTORY_NAME });
            if (!audioFilePresent)
            {
                // We do a basic 'existence' check here instead of verifying the checksum to save time and bandwidth. 
                // This only checks for existence, which is useful for scenarios such as article audio that has been marked as
                // free during an introductory period and is subsequently locked. In such a case, we want to continue to allow the original
                // audio/text data to be downloaded. Because this download mechanism is for individual instance file downloads, 
                // we have no ability to mark the downloaded file as being superceded by a changed checksum during a batch sync operation.
                await DownloadAudioFileAsync(instance.AudioFilename, instance.Code, instance.AudioFileChecksum, false, sessionToken, CancellationToken.None);
            }
        }

        /// <summary>
        /// Works on the cached set rather than a copy, so the availability flag is set on the
        /// cached object. As with audio, only existence is checked, and the flag is set only when
        /// the download reports success.
        /// </summary>
        public async Task DownloadArticleSetImageIfNotPresent(string code)
        {
            if (!HasArticleSet(code))
            {
                return;
            }

            ArticleSet set = articleSetsByCode[code];
            bool imageFilePresent = await fileManager.FileExistsAsync(set.ImageName, new string[] { Constants.Directories.IMAGES_DIRECTORY_NAME });
            if (!imageFilePresent)
            {
                // We do a basic 'existence' check here instead of verifying the checksum to save time and bandwidth. 
                if (await DownloadImageFileAsync(set.ImageName, set.ImageChecksum, articleHierarchy.ArticleSetImageUrlPrefix, CancellationToken.None))
                {
                    MarkArticleSetImageAvailableLocally(set);
                }
            }
        }

        /// <summary>
        /// These checks tolerate an unloaded manager and return false while the indexes are null.
        /// </summary>
        public bool HasArticleSeries(string seriesCode)
        {
            return articleSeriesByCode != null && articleSeriesByCode.ContainsKey(seriesCode);
        }

        public bool HasArticleSet(string setCode)
        {
            return articleSetsByCode != null && articleSetsByCode.ContainsKey(setCode);
        }

        public bool HasArticleInstance(string instanceCode)
        {
            return articleInstancesByCode != null && articleInstancesByCode.ContainsKey(instanceCode);
        }

        /// <summary>
        /// The inventory walks series, then sets in Order, then instances, appending each level's
        /// items in that order. The download step reorders the items by type later.
        /// </summary>
        private async Task<ArticleHierarchyInventoryResult> InventoryAsync(List<ArticleSeries> series, ArticleHierarchySynchronizationOptions options)
        {
            ArticleHierarchyInventoryResult result = new ArticleHierarchyInventoryResult();

            foreach (var individualSeries in series)
            {
                var seriesInventory = await InventoryAsync(individualSeries, options);
                result.Items.AddRange(seriesInventory.Items);
            }

            return result;
        }

        private async Task<ArticleHierarchyInventoryResult> InventoryAsync(ArticleSeries series, ArticleHierarchySynchronizationOptions options)
        {
            // Series artwork is Required under every setting, so all four images of every series
            // are fetched when missing and are never selected for cleanup.
            ArticleHierarchyInventoryResult result = new ArticleHierarchyInventoryResult();

            // Do series art first
            result.Items.Add(await InventoryFileAsync(ArticleHierarchyResourceType.SeriesArtwork, series.Code, series.ImageName1x1, Constants.Directories.IMAGES_DIRECTORY_NAME, series.ImageChecksum1x1, ResourceRequirement.Required));
            result.Items.Add(await InventoryFileAsync(ArticleHierarchyResourceType.SeriesArtwork, series.Code, series.ImageName2x1, Constants.Directories.IMAGES_DIRECTORY_NAME, series.ImageChecksum2x1, ResourceRequirement.Required));
            result.Items.Add(await InventoryFileAsync(ArticleHierarchyResourceType.SeriesArtwork, series.Code, series.ImageName4x1, Constants.Directories.IMAGES_DIRECTORY_NAME, series.ImageChecksum4x1, ResourceRequirement.Required));
            result.Items.Add(await InventoryFileAsync(ArticleHierarchyResourceType.SeriesArtwork, series.Code, series.ImageName6x1, Constants.Directories.IMAGES_DIRECTORY_NAME, series.ImageChecksum6x1, ResourceRequirement.Required));

            // Sorting by Order makes setIndex count from the lowest-Order set. For example, with
            // Orders 5, 2 and 9, the set with Order 2 gets index 0, so its artwork is required
            // under the None setting.
            List<ArticleSet> orderedSets = series.ArticleSets.OrderBy(@as => @as.Order).ToList();
            for (int i = 0; i < orderedSets.Count; i++)
            {
                ArticleSet set = orderedSets[i];
                var setInventory = await InventoryAsync(set, i, options);
                result.Items.AddRange(setInventory.Items);
            }

            return result;
        }

        private async Task<ArticleHierarchyInventoryResult> InventoryAsync(ArticleSet set, int setIndex, ArticleHierarchySynchronizationOptions options)
        {
            ArticleHierarchyInventoryResult result = new ArticleHierarchyInventoryResult();

            // Set artwork is rated by position and settings and is never NotAllowed, so cleanup
            // can select it only under the purge option.
            var imageRequirement = GetResourceRequirement(set, setIndex, ArticleHierarchyResourceType.SetArtwork, options);
            var setImageInventoryResultItem = await InventoryFileAsync(ArticleHierarchyResourceType.SetArtwork, set.Code, set.ImageName, Constants.Directories.IMAGES_DIRECTORY_NAME, set.ImageChecksum, imageRequirement);
            result.Items.Add(setImageInventoryResultItem);
            // File existence alone sets the availability flag, even when the file's checksum is
            // stale and it is about to be downloaded again.
            if (setImageInventoryResultItem.IsPresent)
            {
                MarkArticleSetImageAvailableLocally(set);
            }

            foreach (ArticleInstance instance in set.Instances)
            {
                var instanceInventory = await InventoryAsync(instance, options);
                result.Items.AddRange(instanceInventory.Items);
            }

            return result;
        }

        private async Task<ArticleHierarchyInventoryResult> InventoryAsync(ArticleInstance instance, ArticleHierarchySynchronizationOptions options)
        {
            ArticleHierarchyInventoryResult result = new ArticleHierarchyInventoryResult();

            // Audio and content go through the same rules, so an instance's two files always get
            // the same requirement.
            var audioRequirement = GetResourceRequirement(instance, ArticleHierarchyResourceType.InstanceAudio, options);
            var contentRequirement = GetResourceRequirement(instance, ArticleHierarchyResourceType.InstanceContent, options);

            result.Items.Add(await InventoryFileAsync(ArticleHierarchyResourceType.InstanceAudio, instance.Code, instance.AudioFilename, Constants.Directories.AUDIO_DIRECTORY_NAME, instance.AudioFileChecksum, audioRequirement));
            // Content is stored as '<code>.json'; for example, code 'abc' gives 'abc.json' with
            // the checksum sidecar 'abc.json.chk'.
            result.Items.Add(await InventoryFileAsync(ArticleHierarchyResourceType.InstanceContent, instance.Code, GetContentFilename(instance.Code), Constants.Directories.CONTENT_DIRECTORY_NAME, instance.ContentChecksum, contentRequirement));

            return result;
        }

        /// <summary>
        /// Builds one inventory row. Required sets both IsRequired and IsAllowed, Optional sets
        /// IsAllowed only, and NotAllowed sets neither. IsUpToDate is computed only for present
        /// files; a missing file is treated as not up to date.
        /// </summary>
        private async Task<ArticleHierarchyInventoryResultItem> InventoryFileAsync(ArticleHierarchyResourceType type, string code, string filename, string directory, string expectedChecksum, ResourceRequirement requirement)
        {
            ArticleHierarchyInventoryResultItem result = new ArticleHierarchyInventoryResultItem();
            result.ItemType = type;
            result.ItemCode = code;
            result.ItemFilename = filename;
            result.ItemDirectory = directory;
            result.ServerChecksum = expectedChecksum;
            // Null or empty file names count as absent without touching storage.
            result.IsPresent = await ResourceExistsAsync(filename, directory);
            result.IsRequired = requirement == ResourceRequirement.Required;
            result.IsAllowed = requirement != ResourceRequirement.NotAllowed;
            if (result.IsPresent)
            {
                result.IsUpToDate = await ResourceChecksumMatchesExpectedAsync(filename, expectedChecksum, directory);
            }
            else
            {
                result.IsUpToDate = false;
            }
            return result;
        }

        /// <summary>
        /// Starts a download for each item that needs one, at most ten at a time and in type
        /// priority, and reports progress as each one starts.
        /// </summary>
        private async Task DownloadMissingOrChangedResources(ArticleHierarchyInventoryResult inventory, ArticleHierarchySynchronizationOptions options, IProgress<ArticleHierearchySynchronizationProgress> progress)
        {
            try
            {
                // The source is disposed when this block ends, but the field still points to it
                // afterwards.
                using (downloadCancellationSource = new CancellationTokenSource())
                {
                    // Set after the source is created, so CancelInProgressDownloads never sees the
                    // flag true without a source.
                    DownloadIsInProgress = true;

                    // REQUIREMENTS:
                    // Must submit no more than x download tasks concurrently. This is I/O bound and the
                    // only way to speed it up is to make sure we are not waiting around on the HTTP requests/responses.
                    // Must process critical resources first (ex: series art) so that the user at least gets all of the headings as fast as possible.
                    // Must allow a progress callback to let the client know about how many of the critical resources are still missing.
                    // Priority downloads should not be allowed - the download pipeline should be dumb and download everything given to it.
                    var itemsRequiringProcessing = inventory.Items
                        .Where(i => (i.IsRequired && (!i.IsPresent)) || (i.IsPresent && i.IsAllowed && (!i.IsUpToDate)))
                        .OrderBy(i => i.ItemType == ArticleHierarchyResourceType.SeriesArtwork
                            ? 0
                            : i.ItemType == ArticleHierarchyResourceType.SetArtwork
                                ? 1
                                : i.ItemType == ArticleHierarchyResourceType.InstanceContent
                                    ? 2
                                    : i.ItemType == ArticleHierarchyResourceType.InstanceAudio
                                        ? 3
                                        : 999);

                    // Main tracking properties for downloads - critical and optional.
                    int totalNumberOfItemsToDownload = itemsRequiringProcessing.Count();
                    // itemsRequiringProcessing is a lazy query that is evaluated again by Count,
                    // here and by the loop. It picks an item that is required but missing, or one
                    // that is present, allowed and stale, so a missing optional file is skipped
                    // while a stale optional one is refreshed. The ordering puts series art first,
                    // then set art, content and audio; OrderBy is stable, so inventory order holds
                    // within each type. Only the two artwork types are tracked as critical.
                    Dictionary<ArticleHierarchyInventoryResultItem, ArticleHierarchyInventoryResultItem> criticalItemsRemainingToDownload = itemsRequiringProcessing
                        .Where(i => IsCriticalResourceType(i.ItemType))
                        .ToDictionary(i => i, i => i);

                    // Counts items started, not finished, so the progress message shows the number
                    // of the download about to begin.
                    int currentItemNumber = 0;
                    // Limit on tasks in flight. Once the limit is reached, a new download starts
                    // only after one of the running ones completes.
                    int maxConcurrentTasks = 10;
                    List<Task<ArticleHierarchyInventoryResultItem>> tasks = new List<Task<ArticleHierarchyInventoryResultItem>>();
                    foreach (var item in itemsRequiringProcessing)
                    {
                        // Cancellation stops new downloads from starting. Tasks already running
                        // receive the same token and are still awaited below.
                        if (downloadCancellationSource.Token.IsCancellationRequested)
                        {
                            break;
                        }

                        // If we are already running the max number we can run, wait until one is complete before starting a new one.
                        if (tasks.Count >= maxConcurrentTasks)
                        {
                            // Wait for one of the tasks to finish
                            Task<ArticleHierarchyInventoryResultItem> completed = await Task.WhenAny(tasks);
                            // Awaiting the completed task yields the item that
                            // DownloadResourceAsync returned, which is the key in the critical
                            // dictionary. The critical count therefore drops only when a slot is
                            // freed, so it can lag behind completed downloads.
                            ArticleHierarchyInventoryResultItem resultItem = await completed;

                            // Remove that task from the list of tasks
                            tasks.Remove(completed);

                            // Remove it from the list of critical tasks remaining if it's one of those
                            if (criticalItemsRemainingToDownload.ContainsKey(resultItem))
                            {
                                criticalItemsRemainingToDownload.Remove(resultItem);
                            }
                        }

                        currentItemNumber += 1;

                        // Report progress on downloads now, based on which task just completed.
                        int criticalResourcesRemaining = criticalItemsRemainingToDownload.Count;
                        // Example: with 25 items and the limit reached, starting item 11 first
                        // waits for one completion; if that completion was series art, the
                        // critical count shown drops by one.
                        ReportProgress(progress, $"Downloading content files ({currentItemNumber} of {totalNumberOfItemsToDownload})...", criticalResourcesRemaining);

                        // Start the download task.
                        Task<ArticleHierarchyInventoryResultItem> downloadResourceTask = DownloadResourceAsync(item, options, downloadCancellationSource.Token);
                        // Not awaited here, which lets up to the limit run in parallel.
                        tasks.Add(downloadResourceTask);
                    }

                    // Wait for ALL of the items to finish.
                    await Task.WhenAll(tasks);
                }
            }
            finally
            {
                // Runs whether the downloads finish, are cancelled or throw, so the flag cannot
                // stay true.
                DownloadIsInProgress = false;
            }
        }

        /// <summary>
        /// Dispatches on the row's type and returns the same row, so the caller can match
        /// completions against its critical list. A row of any other type does nothing.
        /// </summary>
        private async Task<ArticleHierarchyInventoryResultItem> DownloadResourceAsync(ArticleHierarchyInventoryResultItem item, ArticleHierarchySynchronizationOptions options, CancellationToken cancellationToken)
        {
            if (item.ItemType == ArticleHierarchyResourceType.SeriesArtwork)
            {
                // The success flag is ignored for series art, and nothing is marked for it.
                await DownloadImageFileAsync(item.ItemFilename, item.ServerChecksum, articleHierarchy.ArticleSeriesImageUrlPrefix, cancellationToken);
            }
            else if (item.ItemType == ArticleHierarchyResourceType.SetArtwork)
            {
                // Only set art sets an availability flag, and only when the image was actually
                // saved.
                if (await DownloadImageFileAsync(item.ItemFilename, item.ServerChecksum, articleHierarchy.ArticleSetImageUrlPrefix, cancellationToken))
                {
                    MarkArticleSetImageAvailableLocally(item.ItemCode);
                }
            }
            else if (item.ItemType == ArticleHierarchyResourceType.InstanceAudio)
            {
                // Audio and content use the session token from the sync options and pass false as
                // the free-content argument.
                await DownloadAudioFileAsync(item.ItemFilename, item.ItemCode, item.ServerChecksum, false, options.Session.Token, cancellationToken);
            }
            else if (item.ItemType == ArticleHierarchyResourceType.InstanceContent)
            {
                await DownloadContentFileAsync(item.ItemCode, item.ServerChecksum, false, options.Session.Token, cancellationToken);
            }
            return item;
        }

        /// <summary>
        /// The URL is the prefix string followed directly by the file name, with no separator
        /// added. Returns false on cancellation or on any exception, and true once both the image
        /// and its sidecar are written.
        /// </summary>
        private async Task<bool> DownloadImageFileAsync(string filename, string checksum, string imageUrlPrefix, CancellationToken cancellationToken)
        {
            try
            {
                string localImageChecksumFileName = GetLocalChecksumFilename(filename);
                byte[] image = await NetworkUtilities.DownloadFileAsync(imageUrlPrefix + filename, null, cancellationToken);
                // A cancelled download writes nothing, so the previous local file and its sidecar
                // are left as they were.
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }
                await fileManager.WriteAllBytesAsync(image, filename, new string[] { Constants.Directories.IMAGES_DIRECTORY_NAME });
                // The sidecar is written after the data. If this write fails, the next inventory
                // finds the image present but not up to date and fetches it again.
                await fileManager.WriteAllTextAsync(checksum, localImageChecksumFileName, new string[] { Constants.Directories.IMAGES_DIRECTORY_NAME });
                return true;
            }
            catch (Exception ex)
            {
                await logger.LogErrorAsync(ex, COMPONENT_NAME, "Error downloading image file: {0}", filename);
                return false;
            }
        }

        /// <summary>
        /// Audio retrieval takes two steps: the API returns a JSON result whose Result string is
        /// the file URL. Returns null if cancelled after the call, and throws
        /// DownloadFailedException when Success is false.
        /// </summary>
        public async Task<string> GetAudioFileUrlAsync(string instanceCode, string sessionToken, CancellationToken cancellationToken)
        {
            // Retrieve the file URL
            string apiPath = string.Format(ARTICLE_INSTANCE_AUDIO_URL_RETRIEVAL_API_SERVER_PATH_FORMAT, instanceCode);
            string url = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl(apiPath);
            string json = await NetworkUtilities.ApiGetAsync(url, sessionToken, cancellationToken);
            if (cancellationToken.IsCancellationRequested)
            {
                return null;
            }
            WebApiResult<string> urlResult = JsonConvert.DeserializeObject<WebApiResult<string>>(json);
            if (!urlResult.Success)
            {
                throw new DownloadFailedException("Unable to retrieve the audio file URL.", url, null);
            }
            return urlResult.Result;
        }

        /// <summary>
        /// Resolves the audio URL, downloads the file with the session token, then writes the audio
        /// and its sidecar. All exceptions are logged and swallowed, so callers cannot tell failure
        /// from success; the next inventory picks up a missing or stale file.
        /// </summary>
        private async Task DownloadAudioFileAsync(string audioFilename, string instanceCode, string checksum, bool isFreeContent, string sessionToken, CancellationToken cancellationToken)
        {
            try
            {
                string audioChecksumFilename = GetLocalChecksumFilename(audioFilename);

                // Retrieve the file URL
                string fileUrl = await GetAudioFileUrlAsync(instanceCode, sessionToken, cancellationToken);
                // Checked right after each network step, so a cancelled run stops before writing
                // anything.
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Download the file now
                byte[] audio = await NetworkUtilities.DownloadFileAsync(fileUrl, sessionToken, cancellationToken);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                await fileManager.WriteAllBytesAsync(audio, audioFilename, new string[] { Constants.Directories.AUDIO_DIRECTORY_NAME });
                await fileManager.WriteAllTextAsync(checksum, audioChecksumFilename, new string[] { Constants.Directories.AUDIO_DIRECTORY_NAME });
            }
            catch (Exception ex)
            {
                await logger.LogErrorAsync(ex, COMPONENT_NAME, "Error downloading audio file: {0}", audioFilename);
            }
        }

        /// <summary>
        /// Fetches article content through the API and saves the JSON result's Result string as
        /// '&lt;code&gt;.json' along with its sidecar. Errors, including an unsuccessful result,
        /// are logged and swallowed.
        /// </summary>
        private async Task DownloadContentFileAsync(string instanceCode, string checksum, bool isFreeContent, string sessionToken, CancellationToken cancellationToken)
        {
            try
            {
                string contentFilename = GetContentFilename(instanceCode);
                string contentChecksumFilename = GetLocalChecksumFilename(contentFilename);

                string apiPath = string.Format(ARTICLE_INSTANCE_CONTENT_API_SERVER_PATH_FORMAT, instanceCode);
                string url = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl(apiPath);
                string json = await NetworkUtilities.ApiGetAsync(url, sessionToken, cancellationToken);
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }
                // The API wraps the content in a success flag and a Result string. An unsuccessful
                // reply throws to the catch below, so no files are written.
                WebApiResult<string> contentResult = JsonConvert.DeserializeObject<WebApiResult<string>>(json);
                if (!contentResult.Success)
                {
                    throw new DownloadFailedException("Unable to retrieve article content.", url, null);
                }

                string localFilename = GetContentFilename(instanceCode);
                await fileManager.WriteAllTextAsync(contentResult.Result, localFilename, new string[] { Constants.Directories.CONTENT_DIRECTORY_NAME });
                // Written last, as with the image sidecar, so a missing sidecar makes the next
                // inventory treat the content as stale.
                await fileManager.WriteAllTextAsync(checksum, contentChecksumFilename, new string[] { Constants.Directories.CONTENT_DIRECTORY_NAME });
            }
            catch (Exception ex)
            {
                await logger.LogErrorAsync(ex, COMPONENT_NAME, "Error downloading content file: {0}", instanceCode);
            }
        }

        /// <summary>
        /// Marks the specified article set as having an image locally available for display. Should be called when
        /// images downloaded during the currently executing hierarchy sync are saved locally. This can also be called by clients
        /// when article set images that were NOT downloaded during the currently executing hierarchy sync are saved locally.
        /// Should NOT be called for other resources - only for article set images.
        /// </summary>
        private void MarkArticleSetImageAvailableLocally(string code)
        {
            // Unknown codes are ignored; the flag is set on the cached set found by its code.
            if (articleSetsByCode.ContainsKey(code))
            {
                ArticleSet set = articleSetsByCode[code];
                MarkArticleSetImageAvailableLocally(set);
            }
        }

        private void MarkArticleSetImageAvailableLocally(ArticleSet set)
        {
            set.ImageIsAvailableLocally = true;
        }

        /// <summary>
        /// Selects present files that are not allowed, or, with the purge option, present files
        /// that are not required. For example, with purge on a present Optional audio file is
        /// deleted; with purge off it stays.
        /// </summary>
        private async Task CleanUpNoLongerNeededResources(ArticleHierarchyInventoryResult inventory, ArticleHierarchySynchronizationOptions options, IProgress<ArticleHierearchySynchronizationProgress> progress)
        {
            var resourcesForDeletion = inventory.Items.Where(i => (i.IsPresent && (!i.IsAllowed)) || (options.PurgeResourcesNotRequiredByCurrentDeviceSettings && i.IsPresent && (!i.IsRequired)));
            // The lazy query is enumerated here and again by the loop. Clearing IsPresent affects
            // only the current item, so the second pass sees the same selection.
            ReportProgress(progress, "Cleaning up " + resourcesForDeletion.Count().ToString() + " files...");
            foreach (ArticleHierarchyInventoryResultItem item in resourcesForDeletion)
            {
                // Only audio and content files are deleted from disk; matching artwork rows are
                // only marked absent below.
                if (item.ItemType == ArticleHierarchyResourceType.InstanceAudio)
                {
                    await fileManager.DeleteFileAsync(item.ItemFilename, new string[] { Constants.Directories.AUDIO_DIRECTORY_NAME });
                }
                else if (item.ItemType == ArticleHierarchyResourceType.InstanceContent)
                {
                    await fileManager.DeleteFileAsync(item.ItemFilename, new string[] { Constants.Directories.CONTENT_DIRECTORY_NAME });
                }

                // Mark the resource as no longer existing
                item.IsPresent = false;
            }
        }

        /// <summary>
        /// Required files are downloaded when missing; Optional ones are kept and refreshed when
        /// present; NotAllowed ones are selected for deletion when present.
        /// </summary>
        private enum ResourceRequirement
        {
            Required,
            Optional,
            NotAllowed,
        }

        /// <summary>
        /// Set artwork only. Under None, only the first N sets per series are required; under
        /// FavoritesAndBookmarks, so are sets in a favourite series or holding any bookmarked
        /// instance; under All, every set is required. Any other setting throws, which ends the
        /// sync as OtherError.
        /// </summary>
        private ResourceRequirement GetResourceRequirement(ArticleSet set, int setIndex, ArticleHierarchyResourceType type, ArticleHierarchySynchronizationOptions options)
        {
            if (type != ArticleHierarchyResourceType.SetArtwork)
            {
                throw new ArgumentException($"The specified resource type({type.ToString()}) is not applicable to an ArticleSet.");
            }

            if (options.DeviceDownloadSetting == DeviceDownloadSetting.None)
            {
                // With N = 1, setIndex 0 gives Required and setIndex 1 gives Optional.
                if (setIndex < ALWAYS_DOWNLOAD_EPISODE_ARTWORK_FOR_FIRST_N_EPISODES_PER_SERIES)
                {
                    return ResourceRequirement.Required;
                }
                else
                {
                    return ResourceRequirement.Optional;
                }
            }
            else if (options.DeviceDownloadSetting == DeviceDownloadSetting.FavoritesAndBookmarks)
            {
                if (setIndex < ALWAYS_DOWNLOAD_EPISODE_ARTWORK_FOR_FIRST_N_EPISODES_PER_SERIES)
                {
                    return ResourceRequirement.Required;
                }
                else if (options.FavoriteSeriesCodes != null && set.Series != null && options.FavoriteSeriesCodes.Contains(set.Series.Code))
                {
                    return ResourceRequirement.Required;
                }
                else if (options.BookmarkedInstanceCodes != null && set.InstanceCodes != null && set.InstanceCodes.Where(i => options.BookmarkedInstanceCodes.Contains(i)).Count() > 0)
                {
                    // A single bookmarked instance code in the set is enough to make its artwork
                    // required.
                    return ResourceRequirement.Required;
                }
                else
                {
                    return ResourceRequirement.Optional;
                }
            }
            else if (options.DeviceDownloadSetting == DeviceDownloadSetting.All)
            {
                return ResourceRequirement.Required;
            }
            else
            {
                throw new Exception("Unexpected device download setting: " + options.DeviceDownloadSetting.ToString());
            }
        }

        /// <summary>
        /// For instance audio and content, files the session cannot access are NotAllowed under
        /// every setting, so cleanup removes them when present. Accessible files are Required when
        /// bookmarked or in a favourite series (FavoritesAndBookmarks), or always (All), and
        /// Optional otherwise, including every accessible file under None.
        /// </summary>
        private ResourceRequirement GetResourceRequirement(ArticleInstance instance, ArticleHierarchyResourceType type, ArticleHierarchySynchronizationOptions options)
        {
            if (type == ArticleHierarchyResourceType.SeriesArtwork ||
                type == ArticleHierarchyResourceType.SetArtwork)
            {
                throw new ArgumentException($"The specified resource type({type.ToString()}) is not applicable to an ArticleInstance.");
            }

            // Accessibility comes from the instance and the session, and every Required result
            // depends on it.
            bool isAccessible = ArticleVisibilityExtensionMethodsMobile.IsAccessibleForUser(instance, options.Session);

            if (options.DeviceDownloadSetting == DeviceDownloadSetting.FavoritesAndBookmarks)
            {
                // 1) Check to see if the requested resource is bookmarked
                if (options.BookmarkedInstanceCodes != null && options.BookmarkedInstanceCodes.Contains(instance.Code) && isAccessible)
                {
                    return ResourceRequirement.Required;
                }

                // 2) Check to see if the requested resource is in a favorite series
                string seriesCode = instance.ArticleSet?.Series?.Code;
                // The series code is reached through null-conditional access, so an instance
                // without a set or series skips this rule.
                if (options.FavoriteSeriesCodes != null && seriesCode != null && options.FavoriteSeriesCodes.Contains(seriesCode) && isAccessible)
                {
                    return ResourceRequirement.Required;
                }
            }

            if (options.DeviceDownloadSetting == DeviceDownloadSetting.All)
            {
                if (isAccessible)
                {
                    return ResourceRequirement.Required;
                }
            }

            // Fallback for every setting: accessible files that are not required are Optional, and
            // the rest are NotAllowed.
            if (isAccessible)
            {
                return ResourceRequirement.Optional;
            }
            else
            {
                return ResourceRequirement.NotAllowed;
            }
        }

        private async Task<bool> ResourceExistsAsync(string resourceName, string directoryName)
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                return false;
            }
            return await fileManager.FileExistsAsync(resourceName, new string[] { directoryName });
        }

        /// <summary>
        /// A resource is current when its sidecar exists and the sidecar text equals the server
        /// checksum exactly (ordinal string comparison). A missing sidecar means stale, so a file
        /// saved without one is downloaded again.
        /// </summary>
        private async Task<bool> ResourceChecksumMatchesExpectedAsync(string resourceName, string serverResourceChecksum, string directoryName)
        {
            string localResourceChecksumFileName = GetLocalChecksumFilename(resourceName);
            if (!await fileManager.FileExistsAsync(localResourceChecksumFileName, new string[] { directoryName }))
            {
                return false;
            }
            return await fileManager.ReadAllTextAsync(localResourceChecksumFileName, new string[] { directoryName }) == serverResourceChecksum;
        }

        /// <summary>
        /// The sidecar name is the resource name plus '.chk'; for example, 'ep1.mp3' gives
        /// 'ep1.mp3.chk', stored in the same directory as the resource.
        /// </summary>
        private string GetLocalChecksumFilename(string resourceName)
        {
            return resourceName + ".chk";
        }

        private string GetContentFilename(string instanceCode)
        {
            return instanceCode + ".json";
        }

        /// <summary>
        /// The two artwork types are the critical ones, and only they feed the progress count of
        /// remaining critical resources.
        /// </summary>
        private bool IsCriticalResourceType(ArticleHierarchyResourceType type)
        {
            return type == ArticleHierarchyResourceType.SeriesArtwork || type == ArticleHierarchyResourceType.SetArtwork;
        }

        /// <summary>
        /// Flattens series, sets and instances in hierarchy order and rebuilds all six lookup
        /// fields from the same objects. Codes must be unique and non-null within each level, or
        /// ToDictionary throws.
        /// </summary>
        private void InitializeQuickAccessCollections(List<ArticleSeries> series)
        {
            List<ArticleSet> articleSets = new List<ArticleSet>();
            List<ArticleInstance> articleInstances = new List<ArticleInstance>();

            foreach (ArticleSeries individualSeries in series)
            {
                foreach (ArticleSet articleSet in individualSeries.ArticleSets)
                {
                    articleSets.Add(articleSet);

                    foreach (ArticleInstance item in articleSet.Instances)
                    {
                        articleInstances.Add(item);
                    }
                }
            }

            // Assigned after the flattening loop; the dictionaries below are built from these same
            // lists.
            this.articleSeries = series;
            this.articleSets = articleSets;
            this.articleInstances = articleInstances;
            this.articleSeriesByCode = this.articleSeries.ToDictionary(s => s.Code);
            this.articleSetsByCode = this.articleSets.ToDictionary(s => s.Code);
            this.articleInstancesByCode = this.articleInstances.ToDictionary(i => i.Code);
        }

        /// <summary>
        /// One set of maps is created per call and passed to every Copy call, so all items copied
        /// in one call share them, while a later call starts with empty maps.
        /// </summary>
        private static List<ArticleSeries> CopyCollection(List<ArticleSeries> collection)
        {
            List<ArticleSeries> newCollection = new List<ArticleSeries>();

            Dictionary<string, ArticleSeries> articleSeriesMap = new Dictionary<string, ArticleSeries>();
            Dictionary<string, ArticleSet> articleSetsMap = new Dictionary<string, ArticleSet>();
            Dictionary<string, ArticleInstance> articleInstancesMap = new Dictionary<string, ArticleInstance>();

            foreach (ArticleSeries series in collection)
            {
                ArticleSeries newSeries = series.Copy(articleSeriesMap, articleSetsMap, articleInstancesMap);
                newCollection.Add(newSeries);
            }

            return newCollection;
        }

        private static List<ArticleSet> CopyCollection(List<ArticleSet> collection)
        {
            List<ArticleSet> newCollection = new List<ArticleSet>();

            Dictionary<string, ArticleSeries> articleSeriesMap = new Dictionary<string, ArticleSeries>();
            Dictionary<string, ArticleSet> articleSetsMap = new Dictionary<string, ArticleSet>();
            Dictionary<string, ArticleInstance> articleInstancesMap = new Dictionary<string, ArticleInstance>();

            foreach (ArticleSet series in collection)
            {
                ArticleSet newSeries = series.Copy(articleSeriesMap, articleSetsMap, articleInstancesMap);
                newCollection.Add(newSeries);
            }

            return newCollection;
        }

        private static List<ArticleInstance> CopyCollection(List<ArticleInstance> collection)
        {
            List<ArticleInstance> newCollection = new List<ArticleInstance>();

            Dictionary<string, ArticleSeries> articleSeriesMap = new Dictionary<string, ArticleSeries>();
            Dictionary<string, ArticleSet> articleSetsMap = new Dictionary<string, ArticleSet>();
            Dictionary<string, ArticleInstance> articleInstancesMap = new Dictionary<string, ArticleInstance>();

            foreach (ArticleInstance series in collection)
            {
                ArticleInstance newSeries = series.Copy(articleSeriesMap, articleSetsMap, articleInstancesMap);
                newCollection.Add(newSeries);
            }

            return newCollection;
        }

        /// <summary>
        /// progress.Report is called directly, so callers must pass a progress object. When no
        /// count is given, -1 is sent, as in every stage before the downloads.
        /// </summary>
        private void ReportProgress(IProgress<ArticleHierearchySynchronizationProgress> progress, string status, int criticalResourcesRemaining = -1)
        {
            progress.Report(new ArticleHierearchySynchronizationProgress() { StatusMessage = status, CriticalResourcesRemaining = criticalResourcesRemaining });
        }
    }
}
