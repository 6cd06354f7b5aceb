/*
 * Loads everything the article page needs for the current user: the article instance with its
 * content, neighbours and notes, bookmark state, display settings, known kanji, and which
 * dictionary items already have review cards. InitializeAsync sends users with no session to the
 * sign-in page before loading anything. Otherwise it runs the base initializer, reads each value
 * through engine.DataStore and sets the display flags. Recording the view comes last, so it
 * happens only after every earlier await succeeds. A failure to update the activity score is
 * logged and does not stop the load.
 */
using System;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Meltetec.Common;
using Newtonsoft.Json;
using Constants = QuaviLio.Meltetec.Common.Constants;

namespace QuaviLio.SatoriReader.Mobile
{
    public class ArticlePageViewModel : WebViewPageViewModel
    {
        private static readonly string COMPONENT_NAME = "ArticlePageViewModel";

        /// <summary>
        /// These constructor arguments are kept until InitializeAsync runs. selectedSentenceID
        /// picks the activity credit and is copied to SelectedSentenceID only at the end of a
        /// successful load.
        /// </summary>
        private string articleCode;
        private string selectedSentenceID;
        private bool showModal;
        private SatoriReaderEngine engine;

        public ArticleInstance Current { get; set; }
        public ArticleInstance Previous { get; set; }
        public ArticleInstance Next { get; set; }
        public string Notes { get; set; }
        public string SelectedSentenceID { get; set; }
        public string HighlightedCommentID { get; set; }
        public ArticleKanjiSetting ArticleKanjiSetting { get; set; }
        public ArticleFuriganaSetting ArticleFuriganaSetting { get; set; }
        public ArticleSpacesSetting ArticleSpacesSetting { get; set; }
        public string UserReviewCardExistingItemReferences { get; set; }
        public UserArticleStatus UserArticleStatus { get; set; }
        /// <summary>
        /// This depends on Session, which InitializeAsync assigns from the current user session.
        /// </summary>
        public bool UserIsLoggedIn { get { return this.Session != null; } }
        public bool IsBookmarked { get; set; }
        public string KnownKanji { get; set; }

        public ArticlePageViewModel(string articleCode, string selectedSentenceID, string highlightedCommentID, bool showModal, SatoriReaderEngine engine)
        {
            this.articleCode = articleCode;
            this.selectedSentenceID = selectedSentenceID;
            this.HighlightedCommentID = highlightedCommentID;
            this.showModal = showModal;
            this.engine = engine;
            // Modal rendering is fixed at construction from showModal; InitializeAsync does not
            // change it.
            this.ShouldRenderModally = showModal;
        }

        public override async Task InitializeAsync()
        {
            // Returning here leaves every article property unset and skips base.InitializeAsync,
            // so the model carries only the redirect target.
            if (this.engine.UserManager.CurrentUserSession == null)
            {
                this.RedirectPage = PageIdentifier.SignIn;
                this.RedirectPageParameters = null;
                return;
            }

            await base.InitializeAsync();

            var instance = await engine.ArticleHierarchy.GetArticleInstanceAsync(this.articleCode, includeContent: true);
            this.Current  = instance;
            this.Previous = instance.GetPrevious();
            this.Next     = instance.GetNext();
            this.Notes    = instance.GetAggregatedNotes();

            // userID is read with ?. so that a null session passes null to the data-store calls.
            // The ternaries below then choose the logged-out defaults.
            var userID    = engine.UserManager.CurrentUserSession?.UserID;
            this.Session  = engine.UserManager.CurrentUserSession;
            this.IsBookmarked = await engine.DataStore.UserSettings.ArticleInstanceIsBookmarkedAsync(userID, articleCode);

            // This runs before the status and settings reads. Its exceptions are caught and logged
            // inside the method, so a scoring failure does not abort the page load.
            await IncrementUserActivityAsync(userID);

            this.UserArticleStatus   = await engine.DataStore.UserHistory.GetUserArticleStatusAsync(userID, this.articleCode);
            var kanjiSettingString   = await engine.DataStore.UserSettings.GetUserPreferenceAsync(userID, Constants.Preferences.ARTICLE_KANJI_SETTING, userID != null ? Constants.Defaults.ARTICLE_KANJI_SETTING_USER_LOGGED_IN.ToString() : Constants.Defaults.ARTICLE_KANJI_SETTING_USER_NOT_LOGGED_IN.ToString());
            var furiganaSettingString = await engine.DataStore.UserSettings.GetUserPreferenceAsync(userID, Constants.Preferences.ARTICLE_FURIGANA_SETTING, userID != null ? Constants.Defaults.ARTICLE_FURIGANA_SETTING_USER_LOGGED_IN.ToString() : Constants.Defaults.ARTICLE_FURIGANA_SETTING_USER_NOT_LOGGED_IN.ToString());
            var spacesSettingString  = await engine.DataStore.UserSettings.GetUserPreferenceAsync(userID, Constants.Preferences.ARTICLE_SPACES_SETTING, userID != null ? Constants.Defaults.ARTICLE_SPACES_SETTING_USER_LOGGED_IN.ToString() : Constants.Defaults.ARTICLE_SPACES_SETTING_USER_NOT_LOGGED_IN.ToString());
            // Enum.Parse ignores case but throws ArgumentException when a stored preference string
            // matches no enum name. That aborts InitializeAsync before the view is recorded.
            this.ArticleKanjiSetting   = (ArticleKanjiSetting)Enum.Parse(typeof(ArticleKanjiSetting), kanjiSettingString, ignoreCase: true);
            this.ArticleFuriganaSetting = (ArticleFuriganaSetting)Enum.Parse(typeof(ArticleFuriganaSetting), furiganaSettingString, ignoreCase: true);
            this.ArticleSpacesSetting = (ArticleSpacesSetting)Enum.Parse(typeof(ArticleSpacesSetting), spacesSettingString, ignoreCase: true);

            this.KnownKanji = await this.engine.DataStore.UserSettings.GetKnownKanjiAsync(userID);

            // Without content, no review-card lookup is made, and
            // UserReviewCardExistingItemReferences keeps its previous value (null on a fresh
            // model).
            if (instance.Content != null)
            {
                var parsedContent = JsonConvert.DeserializeObject<Article>(instance.Content);
                var existingReferences = await engine.DataStore.UserReviewCards.GetUserReviewCardExistingItemReferencesAsync(userID, this.articleCode, parsedContent.GetArticleDictionaryEntries());
                UserReviewCardExistingItemReferences = JsonConvert.SerializeObject(existingReferences, SerializationUtilities.GetGlobalJsonSettings(false));
            }

            this.ShouldShowArticleDisplayControls = true;
            // Feedback controls need a session, so this must come after Session is assigned above.
            this.ShouldShowArticleFeedbackControls = this.Session != null;
            this.ShouldShowAudioPlayer = true;
            this.CurrentArticleInstance = instance;
            this.SelectedSentenceID = selectedSentenceID;
            // Speed controls appear only when the environment has a native audio player that can
            // also change its playback speed.
            this.ShouldShowAudioSpeedControls = SatoriReaderApplication.Current.Environment.CanUseNativeAudioPlayer && SatoriReaderApplication.Current.Environment.CanChangeAudioPlaybackSpeedWithNativeAudioPlayer;

            // Store the fact that the user viewed this article.
            await engine.DataStore.UserHistory.AddUserArticleViewAsync(userID, articleCode);
        }

        /// <summary>
        /// Awaits the call inside the try, so the catch sees exceptions thrown while starting
        /// the call as well as failures of the returned task.
        /// </summary>
        private async Task IncrementUserActivityAsync(string userID)
        {
            try
            {
                // Scoring credit
                var score = !string.IsNullOrEmpty(this.selectedSentenceID) ? Constants.UsageCredit.ARTICLE_VIEWED_FROM_QUIZ : Constants.UsageCredit.ARTICLE_VIEWED;
                // A non-empty selectedSentenceID earns the ARTICLE_VIEWED_FROM_QUIZ credit. Null
                // or "" earns ARTICLE_VIEWED.
                await engine.DataStore.UserHistory.IncrementUserActivityScoreAsync(userID, score);
            }
            catch (Exception ex)
            {
                // engine?. guards against a null engine. The error is logged and swallowed, so
                // InitializeAsync carries on.
                engine?.Logger.LogErrorAsync(ex, COMPONENT_NAME, "Unexpected error while attempting to increment user activity score.");
            }
        }
    }
}
