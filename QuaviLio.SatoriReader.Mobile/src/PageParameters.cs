/*
 * Gives each page parameter a fixed key, so the code that fills a page's Dictionary<string,
 * string> and the code that reads it agree on the spelling. The values are strings as well, so
 * booleans and numbers are stored as text.
 */
namespace QuaviLio.SatoriReader.Mobile
{
    /// <summary>
    /// Names of the parameters a page is rendered with; they travel in satori:// navigation urls
    /// and in the navigation history.
    /// </summary>
    public static class PageParameters
    {
        /// <summary>
        /// The fields are static readonly rather than const, so they cannot serve as case labels or
        /// attribute arguments.
        /// </summary>
        public static readonly string ARTICLE_INSTANCE_CODE = "articleInstanceCode";
        public static readonly string SELECTED_SENTENCE_ID = "selectedSentenceId";
        public static readonly string DISCUSSION_HIGHLIGHTED_COMMENT_ID = "discussionHighlightedCommentId";
        public static readonly string SHOULD_RENDER_ARTICLE_MODALLY = "shouldRenderArticleModally";
        public static readonly string DISCUSSION_TOPIC_NAME = "discussionTopicName";
        public static readonly string MODAL_WEB_CONTENT_URL_ENCODED_URL = "modalWebContentUrlEncodedUrl";
        public static readonly string SUBSCRIPTION_PROVIDER_NAME = "subscriptionProviderName";
        public static readonly string REVIEW_FILTER = "reviewFilter";
        public static readonly string IS_NEW_SUBSCRIPTION = "isNewSubscription";
        public static readonly string GROUP_SERIES_BY = "groupSeriesBy";
        public static readonly string ARTICLE_SERIES_CODE = "articleSeriesCode";
        public static readonly string INITIAL_ARTICLE_INSTANCE_CODE = "initialArticleInstanceCode";
        public static readonly string MAGIC_TOKEN = "magicToken";
        public static readonly string EMAIL_ADDRESS = "emailAddress";
        public static readonly string VERIFICATION_TOKEN = "verificationToken";
        public static readonly string IS_NEW_USER = "isNewUser";
        public static readonly string DEVELOPER_DELETE_RANDOM_RESOURCES_PERCENTAGE = "developerDeleteRandomResourcesPercentage";
        public static readonly string MOST_RECENT_SCROLL_Y = "mostRecentScrollY";
        /// <summary>
        /// NavigationManager.AddAsync stores true.ToString(), which is "True", so a reader
        /// comparing the value as text has to match that capitalization.
        /// </summary>
        public static readonly string IS_NAVIGATION_HISTORY_ITEM = "isNavigationHistoryItem";
        public static readonly string PAGE_FRAGMENT = "pageFragment";
    }
}
