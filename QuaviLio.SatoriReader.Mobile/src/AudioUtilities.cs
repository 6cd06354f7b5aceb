/*
 * Helper routines for native audio playback. They compare track lists, decide whether the current
 * page should redirect to the player page for the active playback mode, build that redirect, and
 * make sure an article instance's audio file is on disk.
 * ShouldRedirectForCurrentlyPlayingNativeAudio combines the exclusion check with
 * IsCorrectPageForCurrentlyPlayingAudio. GetRedirectForCurrentlyPlayingNativeAudio maps the same
 * modes to the same pages: Article for Single and SeriesAudioPlayer for Continuous. Download
 * outcome is reported as a boolean, and exceptions are caught rather than thrown.
 */
using System;
using System.Threading.Tasks;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using System.Collections.Generic;
using Constants = QuaviLio.SatoriReader.Mobile.Engine.Utilities.Constants;

namespace QuaviLio.SatoriReader.Mobile
{
    public static partial class AudioUtilities
    {
        /// <summary>
        /// Lists match only if both are non-null, have the same length, and hold non-null tracks at
        /// each position whose compared fields are equal. Order matters, so the same tracks
        /// reordered count as different, and two null lists return false.
        /// </summary>
        public static bool TrackListsAreIdentical(
            List<AudioPlayerTrack> listA,
            List<AudioPlayerTrack> listB)
        {
            if (listA == null || listB == null)
            {
                return false;
            }

            if (listA.Count != listB.Count)
            {
                return false;
            }

            for (var i = 0; i < listA.Count; i++)
            {
                var trackA = listA[i];
                var trackB = listB[i];

                // Only the fields listed here are compared. Any track property not named in this
                // condition does not affect the result.
                if (trackA == null ||
                    trackB == null ||
                    trackA.ArticleInstanceCode != trackB.ArticleInstanceCode ||
                    trackA.ArticleSeriesCode != trackB.ArticleSeriesCode ||
                    trackA.ArticleSetCode != trackB.ArticleSetCode ||
                    trackA.Description != trackB.Description ||
                    trackA.Edition != trackB.Edition ||
                    trackA.EpisodeNumber != trackB.EpisodeNumber ||
                    trackA.ImageIsAvailableLocally != trackB.ImageIsAvailableLocally ||
                    trackA.ImageName != trackB.ImageName ||
                    trackA.IsAccessibleForCurrentUser != trackB.IsAccessibleForCurrentUser ||
                    trackA.SentenceID != trackB.SentenceID ||
                    trackA.Title != trackB.Title ||
                    trackA.Type != trackB.Type)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only when audio is playing, the page is not excluded, and the page does not
        /// match the mode. Any state other than Playing returns false at once, whatever the page.
        /// </summary>
        public static bool ShouldRedirectForCurrentlyPlayingNativeAudio(AudioPlayerState state, AudioPlayerMode mode, PageIdentifier page)
        {
            // If playing, we need to redirect to the proper player page.
            var currentlyPlayingAppropriateAudio = state == AudioPlayerState.Playing;

            // If the player isn't doing anything, we can return.
            if (!currentlyPlayingAppropriateAudio)
            {
                return false;
            }

            // Check to see if we should exclude this page from redirection.
            if (AudioUtilities.ShouldExcludeFromRedirectionForCurrentlyPlayingNativeAudio(page))
            {
                return false;
            }

            // Check to see if we're already in the proper player for the mode of playback
            var currentlyInCorrectPage = AudioUtilities.IsCorrectPageForCurrentlyPlayingAudio(page, mode);

            // If we're already in the proper page, we don't need to do anything.
            if (currentlyInCorrectPage)
            {
                return false;
            }
            else
            {
                // If we get here, we were in the wrong page, so we need to redirect.
                return true;
            }
        }

        /// <summary>
        /// Returns null when the mode has no player page or, in Continuous mode, when the
        /// instance cannot be found.
        /// </summary>
        public static async Task<ContentPrerenderResult> GetRedirectForCurrentlyPlayingNativeAudio(
            string instanceCode,
            AudioPlayerMode mode,
            SatoriReaderEngine engine,
            ContentManager contentManager)
        {
            var destinationPage = PageIdentifier.InvalidPage;
            var parameters = new Dictionary<string, string>();

            // Each page chosen here is the one IsCorrectPageForCurrentlyPlayingAudio accepts for
            // the same mode.
            if (mode == AudioPlayerMode.Single)
            {
                destinationPage = PageIdentifier.Article;
                parameters.Add(PageParameters.ARTICLE_INSTANCE_CODE, instanceCode);
            }
            else if (mode == AudioPlayerMode.Continuous)
            {
                // Continuous mode needs the series code, which comes from the instance's article
                // set, so the instance must be loaded first.
                var articleInstance = await engine.ArticleHierarchy.GetArticleInstanceAsync(instanceCode, false);
                if (articleInstance == null)
                {
                    return null;
                }

                destinationPage = PageIdentifier.SeriesAudioPlayer;
                parameters.Add(PageParameters.ARTICLE_SERIES_CODE, articleInstance.ArticleSet.Series.Code);
                parameters.Add(PageParameters.INITIAL_ARTICLE_INSTANCE_CODE, instanceCode);
            }
            else
            {
                return null;
            }

            return await contentManager.PrerenderWebContent(destinationPage, parameters);
        }

        public static bool ShouldExcludeFromRedirectionForCurrentlyPlayingNativeAudio(PageIdentifier page)
        {
            // Modal content and any article or clip player page never trigger a redirect, even
            // while audio plays in a different mode.
            if (page == PageIdentifier.ModalWebContent ||
                PageIdentifierIsAnyArticlePlayer(page) ||
                PageIdentifierIsAnyClipPlayer(page))
            {
                return true;
            }

            return false;
        }

        public static bool IsCorrectPageForCurrentlyPlayingAudio(PageIdentifier page, AudioPlayerMode mode)
        {
            if ((page == PageIdentifier.Article && mode == AudioPlayerMode.Single) ||
                (page == PageIdentifier.SeriesAudioPlayer && mode == AudioPlayerMode.Continuous))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the audio already exists or the download call completes, and false
        /// when the instance is missing or any step throws. With exists=true and
        /// forceRedownload=false, nothing is deleted or downloaded. With exists=true and
        /// forceRedownload=true, the file is deleted and then downloaded again.
        /// </summary>
        public static async Task<bool> DownloadAudioIfNotExistsAsync(
            SatoriReaderEngine engine,
            string instanceCode,
            bool forceRedownload)
        {
            try
            {
                var instance = await engine.ArticleHierarchy.GetArticleInstanceAsync(instanceCode, false);
                if (instance == null)
                {
                    return false;
                }

                var exists = await engine.FileManager.FileExistsAsync(instance.AudioFilename, new string[] { Constants.Directories.AUDIO_DIRECTORY_NAME });

                if (exists && forceRedownload)
                {
                    await engine.FileManager.DeleteFileAsync(instance.AudioFilename, new string[] { Constants.Directories.AUDIO_DIRECTORY_NAME });
                }

                // We have to check again since we potentially deleted it in the previous if.
                if (!exists || forceRedownload)
                {
                    // The token is null when there is no user manager or current session. It is
                    // passed through as is.
                    await engine.ArticleHierarchy.DownloadArticleInstanceAudioIfNotPresentAsync(instance.Code, engine.UserManager?.CurrentUserSession?.Token);
                }

                return true;
            }
            catch
            {
                // Every exception is swallowed, so callers cannot tell a missing instance from a
                // failed download.
                return false;
            }
        }
    }
}
