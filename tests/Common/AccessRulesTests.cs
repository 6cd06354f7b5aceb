/*
 * Pins down the access rules of article sets and article instances: who may open a paid or free
 * set, when an unpublished or inactive item stays closed, and who may download audio. Small
 * factories build sessions and sets relative to the current UTC time, so every expiry and publish
 * date is a fixed offset from the moment the test runs.
 */
using System;
using System.Collections.Generic;
using QuaviLio.Meltetec.Common;
using Xunit;

namespace QuaviLio.Tests.Common
{
    public class AccessRulesTests
    {
        /// <summary>
        /// Builds a signed-in session whose subscription ends the given number of hours from now; a
        /// negative value means it has already expired.
        /// </summary>
        private static UserSession Subscriber(double hoursFromNow)
        {
            return new UserSession { UserID = "u1", PlanName = "monthly", SubscriptionActiveUntil = DateTimeOffset.UtcNow.AddHours(hoursFromNow) };
        }

        private static UserSession InGroup(string group)
        {
            return new UserSession { UserID = "u2", Groups = new List<string> { group } };
        }

        /// <summary>
        /// Builds a set published the given number of days ago; a negative value puts the publish
        /// date in the future.
        /// </summary>
        private static ArticleSet Set(bool isFree, bool isActive = true, double publishedDaysAgo = 1)
        {
            return new ArticleSet { IsActive = isActive, IsFreeContent = isFree, WhenPublished = DateTimeOffset.UtcNow.AddDays(-publishedDaysAgo) };
        }

        [Fact]
        public void PaidSetOpensForSubscribersWithinGraceAndEducatorsOnly()
        {
            ArticleSet paid = Set(isFree: false);

            Assert.False(paid.IsAccessibleForUser(null));
            Assert.False(paid.IsAccessibleForUser(new UserSession { UserID = "u3" }));
            Assert.True(paid.IsAccessibleForUser(Subscriber(24)));
            // Expired five hours ago still opens but seven hours ago does not, so any grace period
            // after expiry lies between those two.
            Assert.True(paid.IsAccessibleForUser(Subscriber(-5)));
            Assert.False(paid.IsAccessibleForUser(Subscriber(-7)));
            // An active subscription without a user ID is refused, so the check needs a signed-in
            // user as well as a live subscription.
            Assert.False(paid.IsAccessibleForUser(new UserSession { SubscriptionActiveUntil = DateTimeOffset.UtcNow.AddDays(30) }));
            Assert.True(paid.IsAccessibleForUser(InGroup(Constants.Groups.EDUCATORS_GROUP_NAME)));
            // Visibility differs from access: a paid set stays listed even for a null session.
            Assert.True(paid.IsVisibleForUser(null));
        }

        [Fact]
        public void FreeSetOpensForEveryoneOnlyOncePublished()
        {
            Assert.True(Set(isFree: true).IsAccessibleForUser(null));
            Assert.False(Set(isFree: true, isActive: false).IsAccessibleForUser(Subscriber(24)));
            // A publishedDaysAgo of -1 dates the set tomorrow, so it is neither open nor visible
            // until then.
            Assert.False(Set(isFree: true, publishedDaysAgo: -1).IsAccessibleForUser(Subscriber(24)));
            Assert.False(Set(isFree: true, publishedDaysAgo: -1).IsVisibleForUser(null));
            // Administrators get past both the paid flag and the inactive flag.
            Assert.True(Set(isFree: false, isActive: false).IsAccessibleForUser(InGroup(Constants.Groups.ADMINISTRATORS_GROUP_NAME)));
        }

        [Fact]
        public void InstanceNeedsItsOwnActiveFlagAndAnAccessibleSet()
        {
            var active = new ArticleInstance { IsActive = true, ArticleSet = Set(isFree: false) };
            var inactive = new ArticleInstance { IsActive = false, ArticleSet = Set(isFree: true) };

            Assert.True(active.IsAccessibleForUser(Subscriber(24)));
            Assert.False(active.IsAccessibleForUser(Subscriber(-7)));
            Assert.False(inactive.IsAccessibleForUser(Subscriber(24)));
            Assert.False(inactive.IsVisibleForUser(null));
            Assert.True(inactive.IsAccessibleForUser(InGroup(Constants.Groups.ADMINISTRATORS_GROUP_NAME)));
            // Assert.Throws matches the exact type, so an instance with no ArticleSet must raise a
            // plain Exception, not a subclass.
            Assert.Throws<Exception>(() => new ArticleInstance { IsActive = true }.IsAccessibleForUser(null));
        }

        [Fact]
        public void AudioDownloadNeedsASubscriptionOrEducatorEvenForFreeContent()
        {
            var free = new ArticleInstance { IsActive = true, ArticleSet = Set(isFree: true) };

            // Audio download ignores the free flag: anonymous and plain signed-in users are
            // refused.
            Assert.False(free.AudioIsDownloadableForUser(null));
            Assert.False(free.AudioIsDownloadableForUser(new UserSession { UserID = "u3" }));
            Assert.True(free.AudioIsDownloadableForUser(Subscriber(24)));
            Assert.True(free.AudioIsDownloadableForUser(InGroup(Constants.Groups.EDUCATORS_GROUP_NAME)));
        }
    }
}
