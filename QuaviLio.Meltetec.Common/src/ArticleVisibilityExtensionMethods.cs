using System;
using System.Linq;

namespace QuaviLio.Meltetec.Common
{
    public static class ArticleVisibilityExtensionMethods
    {
        /// <summary>
        /// Tests if an article series is visible to the user and contains at least one published article set.
        /// </summary>
        public static bool IsAccessibleForUser(this ArticleSeries series, UserSession session)
        {
            if (series == null)
                throw new Exception("The specified series was null.");

            if (session != null)
            {
                // Administrators and proofreaders can see everything, including inactive series
                // and unpublished sets.
                if (session.IsAdministrator || session.IsProofreader)
                    return true;
            }

            // With no sets loaded, only the series' own flag decides access.
            if (series.ArticleSets == null)
                return series.IsActive;

            // The series is accessible only if at least one of its sets is accessible to this
            // session, not just published.
            var firstAccessibleSet = series.ArticleSets.Where(s => s.IsAccessibleForUser(session)).FirstOrDefault();

            return series.IsActive && firstAccessibleSet != null;
        }

        /// <summary>
        /// Tests is the article set is accessible for the specified user.
        /// </summary>
        public static bool IsAccessibleForUser(this ArticleSet set, UserSession session)
        {
            if (set == null)
                throw new Exception("The specified article set was null.");

            if (session != null)
            {
                if (session.IsAdministrator || session.IsProofreader)
                    return true;
            }

            // Publication is checked before free content, so an unpublished free set stays hidden
            // from ordinary users.
            if (!set.IsPublished)
                return false;

            if (set.IsFreeContent)
                return true;

            // A null session, meaning not signed in, only reaches free published content.
            if (session != null && session.HasActiveSubscription)
                return true;

            if (session != null && session.IsEducator)
                return true;

            return false;
        }

        /// <summary>
        /// Tells if an article instance is accessible to the specified session.
        /// </summary>
        public static bool IsAccessibleForUser(this ArticleInstance instance, UserSession session)
        {
            if (instance == null)
                throw new Exception("The specified article instance was null.");

            if (instance.ArticleSet == null)
                throw new Exception("The instance was not attached to an article set.");

            if (session != null)
            {
                if (session.IsAdministrator || session.IsProofreader)
                    return true;
            }

            // The instance needs both an accessible set and its own IsActive flag.
            return instance.ArticleSet.IsAccessibleForUser(session) && instance.IsActive;
        }

        /// <summary>
        /// Tells if an article set should be visible in lists to the given user.
        /// </summary>
        public static bool IsVisibleForUser(this ArticleSet set, UserSession session)
        {
            if (set == null)
                throw new Exception("The specified article set was null.");

            if (session != null)
            {
                if (session.IsAdministrator || session.IsProofreader)
                    return true;
            }

            // Visibility in lists depends only on publication, not on subscription. Paid sets are
            // listed even when they can't be opened.
            return set.IsPublished;
        }

        /// <summary>
        /// Tells if an article instance should be visible in lists to the given user.
        /// </summary>
        public static bool IsVisibleForUser(this ArticleInstance instance, UserSession session)
        {
            if (instance == null)
                throw new Exception("The specified article instance was null.");

            if (instance.ArticleSet == null)
                throw new Exception("The instance was not attached to an article set.");

            if (session != null)
            {
                if (session.IsAdministrator || session.IsProofreader)
                    return true;
            }

            return instance.IsActive && instance.ArticleSet.IsVisibleForUser(session);
        }

        /// <summary>
        /// If the specified instance is not visible to the user, finds another instance in the same set which is.
        /// Returns null if the set contains no other instances which are visible to the user.
        /// </summary>
        public static ArticleInstance ToNearestVisibleWithinSet(this ArticleInstance instance, UserSession session)
        {
            if (instance == null)
                return null;

            if (instance.IsVisibleForUser(session))
                return instance;

            // Throws if ArticleSet is null, because IsVisibleForUser throws on that. Candidates
            // are tried in Order, and the first visible one wins.
            return instance.ArticleSet.Instances.OrderBy(i => i.Order).Where(i => i.IsVisibleForUser(session)).FirstOrDefault();
        }

        /// <summary>
        /// Tells if an article's audio may be downloaded in its entirety as a zip file in mp3 format.
        /// An article's audio is available for download if:
        /// 
        /// * The article is accessible to the user
        /// * The user has an active subscription, or is an educator
        /// </summary>
        public static bool AudioIsDownloadableForUser(this ArticleInstance instance, UserSession session)
        {
            // Anonymous users can never download, not even free content.
            if (session == null || !instance.IsAccessibleForUser(session))
                return false;

            // Free content alone isn't enough. The user must also have a subscription, counting
            // its grace period, or be an educator.
            return session.HasActiveSubscription || session.IsEducator;
        }
    }
}
