using System;
using QuaviLio.Meltetec.Common;
using QuaviLio.Meltetec.Common.Api.Models;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
	public class SupplementalArticleDataSynchronizationProgress
	{
		public string StatusMessage { get; set; }
	}

	public class SupplementalArticleDataSyncMananger
	{
		static readonly string COMPONENT_NAME = "SuppDataSyncHelper";
		static readonly string ARTICLE_SENTENCE_API_FORMAT = "/api/articles/{0}/sentences/{1}";
		static readonly int ARTICLE_SENTENCES_MAX_ITEMS_PER_REQUEST = 10;

		static readonly string ORPHANED_ARTICLE_SENTENCES_WHEN_LAST_CLEANUP_ATTEMPTED_DEVICE_PREFERENCE_KEY = "OrphanedArticleSentencesWhenLastCleanupAttempted";
		static readonly TimeSpan ORPHANED_ARTICLE_SENTENCE_CLEANUP_MINIMUM_INTERVAL = TimeSpan.FromDays(7d);

		ArticleHierarchyManager articleHierarchyManager;
		UserManager userManager;
		SatoriReaderDataStore datastore;
		ILogger logger;

		IProgress<SupplementalArticleDataSynchronizationProgress> progress;
		CancellationTokenSource cancellationSyncSource;

		public SupplementalArticleDataSyncMananger(ArticleHierarchyManager articleHierarchyManager, UserManager userManager, SatoriReaderDataStore datastore, ILogger logger)
		{
			this.articleHierarchyManager = articleHierarchyManager;
			this.userManager = userManager;
			this.datastore = datastore;
			this.logger = logger;
		}

		// DOES NOT LIMIT API REQUESTS PER MINUTE!
		public async Task<bool> StartSync(IProgress<SupplementalArticleDataSynchronizationProgress> progress)
		{
			this.progress = progress;

			try
			{
				// The source is disposed when the sync ends. A later CancelSync then hits
				// ObjectDisposedException, which that method swallows.
				using (cancellationSyncSource = new CancellationTokenSource())
				{
					return await SyncArticleSentences();
				}
			}
			catch (Exception exc)
			{
				await logger.LogErrorAsync(exc, COMPONENT_NAME, "Unexpectedly could not sync supplemental article data.");
				return false;
			}
		}

		public void CancelSync()
		{
			if (cancellationSyncSource != null)
			{
				// Cancellation is checked only between article groups and between request batches.
				// A request already in flight is not stopped, since it is issued with
				// CancellationToken.None.
				try { cancellationSyncSource.Cancel(); }
				catch (ObjectDisposedException) { return; }
			}
		}

		async Task<bool> SyncArticleSentences()
		{
			try
			{
				UpdateProgress("Synchronizing review card contexts...");
				// Sentences are resolved in three steps: find the missing ones, fill them from
				// local article copies, then download the rest.
				var missing = await GetMissingArticleSentencesAsync();
				WriteDebugMessage($"Found {missing.Count} missing article sentences.");

				//
				// Check to see if there's locally downloaded data that can get us up to date without requiring a download.
				//

				var addedOrUpdated = await TryAddOrUpdateArticleSentencesFromLocalDataAsync(missing);
				WriteDebugMessage($"Added or updated {addedOrUpdated.Count} article sentences from local data.");

				//
				// Go online to retrieve the remaining data.
				// 

				var addedDictionary = new HashSet<string>(addedOrUpdated.Select(i => GetArticleSentenceUniqueKey(i.ArticleCode, i.SentenceID)));
				// The match is by article code and SentenceID, so a sentence filled locally for one article
				// does not remove a still-missing entry with the same ID in another article.
				var stillMissing = missing.Where(i => !addedDictionary.Contains(GetArticleSentenceUniqueKey(i.ArticleCode, i.SentenceID))).ToList();
				await logger.LogInfoAsync(COMPONENT_NAME, "Starting download of {0} article sentences.", stillMissing.Count);
				var result = await DownloadMissingArticleSentencesAsync(stillMissing);

				//
				// Clean up. This is pretty expensive, so we limit how often it's called.
				//

				await CleanUpOrphanedArticleSentencesAsync();

				return result;
			}
			catch (Exception exc)
			{
				await logger.LogErrorAsync(exc, COMPONENT_NAME, "Could not sync article sentences.");
				return false;
			}
		}

		async Task<List<ArticleSentence>> GetMissingArticleSentencesAsync()
		{
			var missing = new List<ArticleSentence>();

			var userid = userManager.CurrentUserSession.UserID;
			var timer = Stopwatch.StartNew();
			var requiredSentences = await datastore.UserReviewCards.GetDistinctUserReviewCardContextArticleSentencesAsync(userid);
			timer.Stop();
			await logger.LogInfoAsync(COMPONENT_NAME, "Found review card contexts referencing {0} unique sentences in {1} ms.", requiredSentences.Count, timer.ElapsedMilliseconds);

			timer.Restart();
			// Cross-linked copies are appended after the originals, so the list can hold
			// duplicates. The count logged below counts them too.
			var crossLinked = GetAudioCrossLinkedArticleSentences(requiredSentences);
			requiredSentences.AddRange(crossLinked);
			timer.Stop();
			await logger.LogInfoAsync(COMPONENT_NAME, "Applied audio cross-linking to expand required article sentences to {0} unique sentences in {1} ms.", requiredSentences.Count, timer.ElapsedMilliseconds);

			timer.Restart();
			var localSentences = await datastore.ArticleData.GetAllArticleSentencesAsync(false);

			// ToDictionary throws if two stored rows share the same article code and sentence ID.
			// The whole sync then returns false.
			var localSentencesDictionary = localSentences.ToDictionary(i => GetArticleSentenceUniqueKey(i.ArticleCode, i.SentenceID));
			timer.Stop();
			await logger.LogInfoAsync(COMPONENT_NAME, "Retrieved local sentence data in {0} ms.", timer.ElapsedMilliseconds);

			// Find required sentences that either don't exist, or don't have a checksum that doesn't match
			// what we're looking for. Checksum mismatches occur when an ArticleCode for non-instanced article
			// hasn't been changed, but the content hasn't either.
			timer.Restart();
			foreach (var requiredSentence in requiredSentences)
			{
				if(await ArticleSentencePresentAndUpToDateAsync(requiredSentence.ArticleCode, requiredSentence.SentenceID, localSentencesDictionary) == false)
					missing.Add(new ArticleSentence { ArticleCode = requiredSentence.ArticleCode, SentenceID = requiredSentence.SentenceID });
			}
			timer.Stop();
			await logger.LogInfoAsync(COMPONENT_NAME, "Found {0} missing card-referenced context sentences in {1} ms.", missing.Count, timer.ElapsedMilliseconds);
			
			return missing;
		}

		/// <summary>
		/// For each article that has an audio cross-linked base instance, every sentence is cloned
		/// under that instance's code with the same SentenceID.
		/// </summary>
		private List<ArticleSentence> GetAudioCrossLinkedArticleSentences(List<ArticleSentence> sentences)
		{
			var articleSentences = new List<ArticleSentence>();

			var grouped = sentences.GroupBy(i => i.ArticleCode);

			foreach (var group in grouped)
			{
				var articleCode = group.First().ArticleCode;
				var crosslinkedArticleCode = articleHierarchyManager.GetAudioCrossLinkedBaseArticleInstanceCode(articleCode);

				// An empty string or null means the article isn't crosslinked to another.
				if (!string.IsNullOrEmpty(crosslinkedArticleCode))
				{
					var clonedSentences = group.Select(i => new ArticleSentence { ArticleCode = crosslinkedArticleCode, SentenceID = i.SentenceID });
					articleSentences.AddRange(clonedSentences);
				}
			}

			return articleSentences;
		}

		/// <summary>
		/// A sentence is current only if the article is in the manifest, the sentence is stored
		/// locally, and its stored checksum equals the manifest checksum. Any other case counts as
		/// missing.
		/// </summary>
		async Task<bool> ArticleSentencePresentAndUpToDateAsync(string articleCode, string sentenceID, Dictionary<string, ArticleSentence> localSentences)
		{
			var checksum = articleHierarchyManager.GetArticleInstanceContentChecksum(articleCode);
			if (checksum == null)
			{
				// We have a reference to an article that's not in our manifest. It should be impossible to have this
				// situation normally, but a software defect could have inserted data we don't know about.
				await logger.LogInfoAsync(COMPONENT_NAME, "WARNING: User review card context referenced an unknown article instance: {0}", articleCode);
				return false;
			}

			var uniqueKey = GetArticleSentenceUniqueKey(articleCode, sentenceID);
			if (!localSentences.ContainsKey(uniqueKey))
				return false;

			if (localSentences[uniqueKey].FullArticleContentChecksum != checksum)
				return false;

			return true;
		}

		async Task<List<ArticleSentence>> TryAddOrUpdateArticleSentencesFromLocalDataAsync(List<ArticleSentence> missing)
		{
			var addedOrUpdated = new List<ArticleSentence>();
			// This groups by article so that each article's content is loaded and converted once,
			// not once per sentence.
			var grouped = missing.GroupBy(i => i.ArticleCode);

			foreach (var group in grouped)
			{
				// On cancellation it returns an empty list, even though sentences may already have
				// been written. Those sentences are then looked up again online.
				if (cancellationSyncSource.IsCancellationRequested)
					return new List<ArticleSentence>();

				var articleCode = group.Key;

				// Retrieve the article/instance local data, and for each missing article sentence,
				// store it into the database.
				var instance = await articleHierarchyManager.GetArticleInstanceAsync(articleCode, true);
				if (instance != null && instance.Content != null)
				{
					var article = instance.Content.ToArticle();

					foreach (var missingSentence in group)
					{
						var sentenceID = missingSentence.SentenceID;
						var articleSentence = article.GetSentenceAsArticleSentence(sentenceID, false);
						if (articleSentence == null)
						{
							await logger.LogInfoAsync(COMPONENT_NAME, "Sentence {0} could not be found within local article {1}", sentenceID, articleCode);
							continue;
						}

						// Fill in the checksum since ArticleSentences written from JSON don't include this value.
						articleSentence.FullArticleContentChecksum = instance.ContentChecksum;
						
						await datastore.ArticleData.AddOrReplaceArticleSentenceAsync(articleSentence);

						// Not necessary to send back expression text that we already have.
						articleSentence.Expression = null;
						addedOrUpdated.Add(articleSentence);
					}
				}
			}

			return addedOrUpdated;
		}


		async Task<bool> DownloadMissingArticleSentencesAsync(List<ArticleSentence> sentences)
		{
			bool hadErrors = false;
			var MAX_CONCURRENT_TASKS = 10;
			// This keeps at most 10 article downloads in flight. When the limit is reached, it
			// waits for one to finish before starting the next.
			var tasks = new HashSet<Task<bool>>();
			var grouped = sentences.GroupBy(i => i.ArticleCode);
			var groupIndex = 0;

			foreach (var group in grouped)
			{
				var articleCode = group.Key;
				var sentenceIDs = group.Select(g => g.SentenceID).ToList();
				UpdateProgress($"Downloading review card context sentences (batch {groupIndex+1} of {grouped.Count()})...");
				var task = DownloadMissingArticleSentencesAsync(articleCode, sentenceIDs);
				tasks.Add(task);

				if (tasks.Count >= MAX_CONCURRENT_TASKS)
				{
					// The finished task is awaited here and removed from the set, so its result is
					// counted exactly once.
					var completed = await Task.WhenAny(tasks);

					if (!await completed)
						hadErrors = true;

					tasks.Remove(completed);
				}

				groupIndex++;
			}

			await Task.WhenAll(tasks);

			// After WhenAll every task has completed, so these awaits only read the results.
			foreach (var task in tasks)
			{
				if (!await task)
					hadErrors = true;
			}

			return !hadErrors;
		}

		async Task<bool> DownloadMissingArticleSentencesAsync(string articleCode, List<string> sentenceIDs)
		{
			var API_URL_FORMAT = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl(ARTICLE_SENTENCE_API_FORMAT);
			bool hadErrors = false;

			int batchIndex = 0;
			var deduped = sentenceIDs.Distinct().ToList();
			// IDs are sent 10 per request, joined with "-". For example, 23 IDs make 3 requests of
			// 10, 10 and 3.
			while (batchIndex * ARTICLE_SENTENCES_MAX_ITEMS_PER_REQUEST < deduped.Count)
			{
				if (cancellationSyncSource.IsCancellationRequested)
					return false;

				var batchItems = deduped.Skip(batchIndex * ARTICLE_SENTENCES_MAX_ITEMS_PER_REQUEST).Take(ARTICLE_SENTENCES_MAX_ITEMS_PER_REQUEST);
				var concatenatedIDs = string.Join("-", batchItems);
				var result = JsonConvert.DeserializeObject<WebApiResult<List<ArticleSentence>>>(await NetworkUtilities.ApiGetAsync(string.Format(API_URL_FORMAT, articleCode, concatenatedIDs), userManager.CurrentUserSession.Token, CancellationToken.None));
				batchIndex++;

				// A failed batch marks the whole article as failed, but the remaining batches are
				// still tried.
				if (!result.Success)
				{
					await logger.LogInfoAsync(COMPONENT_NAME, "Unexpectedly could not retrieve ArticleSentence data from server. Message: {0}", result.Message);
					hadErrors = true;
					continue;
				}
				else
				{
					foreach (var sentence in result.Result)
					{
						await datastore.ArticleData.AddOrReplaceArticleSentenceAsync(sentence);
					}
				}
			}

			return !hadErrors;
		}

		async Task CleanUpOrphanedArticleSentencesAsync()
		{
			try
			{
				// This is a very time-consuming process, so only allow it every so many days.
				var lastCleanupAttemptString = await datastore.DeviceSettings.GetDevicePreferenceAsync(ORPHANED_ARTICLE_SENTENCES_WHEN_LAST_CLEANUP_ATTEMPTED_DEVICE_PREFERENCE_KEY, "");
				var when = DateTimeOffset.MinValue;
				// An empty or unreadable value leaves MinValue, so the cleanup runs. Timestamps
				// are written in "o" format and parsed invariantly, treating values without an
				// offset as UTC.
				if (DateTimeOffset.TryParse(lastCleanupAttemptString, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal, out DateTimeOffset parsedLastCleanupAttempt))
					when = parsedLastCleanupAttempt;

				// For example, with a last attempt on day 0, the next run is allowed from day 7
				// onward.
				if (when.Add(ORPHANED_ARTICLE_SENTENCE_CLEANUP_MINIMUM_INTERVAL) > DateTimeOffset.UtcNow)
					return;

				// Note that we're about to do the cleanup. It'll always be allowed if the foregound app isn't reopened,
				// but it's not a critical task so not worth addressing that situation.
				await datastore.DeviceSettings.SetDevicePreferenceAsync(ORPHANED_ARTICLE_SENTENCES_WHEN_LAST_CLEANUP_ATTEMPTED_DEVICE_PREFERENCE_KEY, DateTimeOffset.UtcNow.ToString("o"));

				await logger.LogInfoAsync(COMPONENT_NAME, "Starting check for orphaned article-sentence data...");

				var timer = Stopwatch.StartNew();
				var orphaned = await GetOrphanedArticleSentences();
				timer.Stop();
				await logger.LogInfoAsync(COMPONENT_NAME, "Found {0} orphaned article sentences in {1} ms. Deleting...", orphaned.Count(), timer.ElapsedMilliseconds);

				timer.Restart();
				foreach (var sentence in orphaned)
				{
					await datastore.ArticleData.DeleteArticleSentenceAsync(sentence);
				}
				timer.Stop();
				await logger.LogInfoAsync(COMPONENT_NAME, "Finished orphaned article cleanup in {0} ms.", timer.ElapsedMilliseconds);
			}
			catch (Exception exc)
			{
				await logger.LogErrorAsync(exc, COMPONENT_NAME, "Could not clean up orphaned article sentences.");
			}
		}

		/// <summary>
		/// This method does not log data because it's called during user interaction for debugging purposes.
		/// </summary>
		async Task<IEnumerable<ArticleSentence>> GetOrphanedArticleSentences()
		{
			var sentences = await datastore.ArticleData.GetAllArticleSentencesAsync(false);

			// The null user argument gathers contexts across all users. Sentences still needed by
			// any account on the device are then kept.
			var contextsInUserReviewCards = await datastore.UserReviewCards.GetDistinctUserReviewCardContextArticleSentencesAsync(null);
			var crossLinked = GetAudioCrossLinkedArticleSentences(contextsInUserReviewCards);
			contextsInUserReviewCards.AddRange(crossLinked);

			// Cache the needed IDs so that the link query below doesn't need to hit the database every time.
			var neededById = new HashSet<string>();
			foreach (var need in contextsInUserReviewCards)
			{
				var unique = GetArticleSentenceUniqueKey(need.ArticleCode, need.SentenceID);
				if (!neededById.Contains(unique))
					neededById.Add(unique);
			}

			// The query runs lazily. It is enumerated once by Count() and again by the delete
			// loop, though the filtering work stays in memory.
			return sentences.Where(i => !neededById.Contains(GetArticleSentenceUniqueKey(i.ArticleCode, i.SentenceID)));
		}

		string GetArticleSentenceUniqueKey(string articleCode, string sentenceID)
		{
			// Article code and sentence ID are joined with "_".
			return $"{articleCode}_{sentenceID}";
		}

		void UpdateProgress(string message)
		{
			progress.Report(new SupplementalArticleDataSynchronizationProgress { StatusMessage = message });
		}

		void WriteDebugMessage(string message)
		{
		}
	}
}
