/*
 * Holds recently added article sets, ordered by publish date from oldest to newest, together with
 * read status keyed by set code. It answers two questions for a list page: whether a set gets an
 * unread marker, and which instance opens by default.
 */
using System.Collections.Generic;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Engine;
using System.Linq;

namespace QuaviLio.SatoriReader.Mobile
{
    public class RecentlyAddedViewModel
    {
        private SatoriReaderEngine engine;

        public List<ArticleSet> RecentlyAddedArticleSets { get; private set; }
        public UserSession CurrentUserSession { get; set; }

        /// <summary>
        /// May be null or lack some set codes. ShouldShowUnreadIndicator treats both cases as
        /// nothing read.
        /// </summary>
        private Dictionary<string, AggregatedArticleReadStatus> readStatusesBySetCode;

        public RecentlyAddedViewModel(SatoriReaderEngine engine, List<ArticleSet> recentArticleSets, Dictionary<string, AggregatedArticleReadStatus> readStatusesBySetCode)
        {
            this.engine = engine;
            this.CurrentUserSession = this.engine.UserManager.CurrentUserSession;
            // Sorts ascending by WhenPublished, and the sort is stable for equal dates. A null
            // list throws here.
            this.RecentlyAddedArticleSets = recentArticleSets.OrderBy(i => i.WhenPublished).ToList();
            this.readStatusesBySetCode = readStatusesBySetCode;
        }

        /// <summary>
        /// A set counts as unread only if none of its instances is started or completed. A missing
        /// status becomes all zeros and so yields true, while StartedInstances 1 with
        /// CompletedInstances 0 yields false.
        /// </summary>
        public bool ShouldShowUnreadIndicator(ArticleSet set)
        {
            AggregatedArticleReadStatus articleReadStatus;
            if (readStatusesBySetCode == null || readStatusesBySetCode.ContainsKey(set.Code) == false)
            {
                articleReadStatus = new AggregatedArticleReadStatus(ArticleResourceType.Set, 0, 0, 0, 0, 0, 0, false);
            }
            else
            {
                articleReadStatus = readStatusesBySetCode[set.Code];
            }
            
            if (articleReadStatus.StartedInstances > 0 || articleReadStatus.CompletedInstances > 0) return false;
            return true;
        }

        /// <summary>
        /// Picks the first instance in list order. It returns null for a null set, null Instances
        /// or an empty list.
        /// </summary>
        public ArticleInstance GetDefaultInstanceOrNull(ArticleSet set)
        {
            if (set == null) return null;
            if (set.Instances == null) return null;
            return set.Instances.FirstOrDefault();
        }
    }
}
