/*
 * Property-only settings objects describing how a page's discussion section is configured.
 * DiscussionConfiguration groups Disqus and Satori comment settings, while
 * SimpleCommentConfiguration stands apart and is not referenced by it.
 */
namespace SatoriReaderWebContentEngine.ResultModels
{
    public class DiscussionConfiguration
    {
        /// <summary>
        /// Either sub-configuration may be left null, since nothing here requires one to be set.
        /// </summary>
        public DisqusConfiguration DisqusConfiguration { get; set; }
        public SatoriCommentConfiguration SatoriCommentConfiguration { get; set; }
     }

    public class DisqusConfiguration
    {
        public bool UseLocalDisqusAccount { get; set; }
        public string SsoPayload { get; set; }
        public string PageIdentifier { get; set; }
        public string PageUrl { get; set; }
        public string ApiKey { get; set; }
        public string ScriptUrl { get; set; }
    }

    public class SatoriCommentConfiguration
    {
        public string ApiBaseUrl { get; set; }
        public string ScriptUrl { get; set; }
        public string ClientApplicationId { get; set; }
        public string PageCode { get; set; }
        public string UserToken { get; set; }
        /// <summary>
        /// A plain int with no range check here, so zero or negative values pass through unchanged.
        /// </summary>
        public int PageSize { get; set; }
    }

    public class SimpleCommentConfiguration
    {
        public string ScriptUrl { get; set; }
        public string StyleUrl { get; set; }
        public string SsoPayload { get; set; }
        public string ThreadId { get; set; }
        public string SiteId { get; set; }
    }
}
