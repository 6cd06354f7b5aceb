using QuaviLio.Meltetec.Common;
using System;
using System.Linq;

namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
  public static class ArticleVisibilityExtensionMethodsMobile
    {
    /// <summary>
    /// Administrators and proofreaders see every series; a null session is treated as having no
    /// subscription.
    /// </summary>
    public static bool IsAccessibleForUser(this ArticleSeries series, UserSession session)
    {
      if(session != null)
        {
        if (session.IsAdministrator || session.IsProofreader)
          return true;
        }
      return series.IsAccessibleForUser(session != null ? session.HasActiveSubscription : false);
    }

    /// <summary>
    /// The subscription flag is not consulted: a series is accessible exactly when it is active.
    /// </summary>
    public static bool IsAccessibleForUser(this ArticleSeries series, bool hasActiveSubscription)
    {
      return series.IsActive;
    }

    public static bool IsAccessibleForUser(this ArticleSet set, UserSession session)
    {
      if (session != null)
      {
        if (session.IsAdministrator || session.IsProofreader)
          return true;
      }
      // Educators are checked only after the subscription rules fail, so they also get unpublished
      // sets and sets of inactive series.
      if (set.IsAccessibleForUser(session != null ? session.HasActiveSubscription : false))
        return true;

      // By definition, educators have access to everything
      if (session != null)
      {
        if (session.IsEducator)
          return true;
      }

      return false;
    }

    public static bool IsAccessibleForUser(this ArticleSet set, bool hasActiveSubscription)
    {
      // If it's not published, it definitely shouldn't be visible to anyone
      if (!set.IsPublished)
        return false;

      // If the series itself is not active, don't allow display
      if (!set.Series.IsActive)
        return false;

      // Free content is available to everyone
      if (set.IsFreeContent)
        return true;

      // Otherwise, a subscription is required
      if (hasActiveSubscription)
        return true;

      return false;
    }

    public static bool IsAccessibleForUser(this ArticleInstance instance, UserSession session)
    {
      if (session != null)
      {
        if (session.IsAdministrator || session.IsProofreader)
          return true;
      }

      // Staff return early above; everyone else needs both an accessible set and an active
      // instance, with educators let through by the set check.
      return instance.ArticleSet.IsAccessibleForUser(session) && instance.IsActive;
    }

    public static bool IsAccessibleForUser(this ArticleInstance instance, bool hasActiveSubscription)
    {
      // If it's not active, it definitely shouldn't be visible to anyone
      if (!instance.IsActive)
        return false;

      // If there's no set, neither can it
      if (instance.ArticleSet == null)
        return false;

      // If the series or set is not public, don't allow display
      if (!instance.ArticleSet.IsAccessibleForUser(hasActiveSubscription))
        return false;

      // Otherwise, we're free to go
      return true;
    }

    /// <summary>
    /// Visibility only requires publication; unlike access, it ignores series activity, free
    /// content and subscriptions.
    /// </summary>
    public static bool IsVisibleForUser(this ArticleSet set, UserSession session)
    {
      if (session != null)
      {
        if (session.IsAdministrator || session.IsProofreader)
          return true;
      }
      return set.IsPublished;
    }

    public static bool IsVisibleForUser(this ArticleInstance instance, UserSession session)
    {
      // Checked before the staff shortcut, so a detached instance throws even for administrators
      // and proofreaders.
      if (instance.ArticleSet == null)
        throw new Exception("The instance was not attached to an article set.");

      if (session != null)
      {
        if (session.IsAdministrator || session.IsProofreader)
          return true;
      }
      return instance.IsActive && instance.ArticleSet.IsVisibleForUser(session);
    }

    public static ArticleInstance ToNearestVisibleWithinSet(this ArticleInstance instance, UserSession session)
    {
      // Handle nulls
      if (instance == null)
        return null;

      // If the selected page is visible, simply return it
      if (instance.IsVisibleForUser(session))
        return instance;

      // Otherwise, take the first visible instance of the set in order
      var visibleInstances = instance.ArticleSet.Instances.OrderBy(i => i.Order).Where(i => i.IsVisibleForUser(session));

      return visibleInstances.FirstOrDefault();
    }

    public static bool AudioIsDownloadableForUser(this ArticleInstance instance, UserSession session)
    {
      // A null session is refused before the access check; beyond access, audio also needs a
      // subscription or educator role, so free content alone does not make audio downloadable.
      if (session == null || !instance.IsAccessibleForUser(session))
        return false;
      return session.HasActiveSubscription || session.IsEducator;
    }
  }
}
