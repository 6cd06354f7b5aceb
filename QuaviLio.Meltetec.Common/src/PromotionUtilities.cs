/*
 * Selects which promotions apply to a user session and platform, and fills in the markup of a
 * chosen promotion. GetMatchingPromotions filters the list, and GetTopMatchingPromotion picks from
 * that filtered list. PerformReplacements then rewrites a promotion's markup by expanding
 * placeholder tokens and renaming its web resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaviLio.Meltetec.Common
{
	public static class PromotionUtilities
	{
		/// <summary>
		/// Compared against the upper-cased placeholder key, so the key matches in markup whatever
		/// its letter case.
		/// </summary>
		public static readonly string CHOOSE_SUBSCRIPTION_URL_PLACEHOLDER = "CHOOSE_SUBSCRIPTION_URL";

		public static Promotion GetTopMatchingPromotion(this IEnumerable<Promotion> promotions, UserSession session, PromotionPlatform platform, int maxDataVersion)
		{
			var matches = promotions.GetMatchingPromotions(session, platform, maxDataVersion);
			// A null or empty input list comes back from the filter as null, not as an empty
			// sequence.
			if (matches == null)
				return null;

			// OrderByDescending keeps input order among equal priorities, so the earliest of
			// several top-priority matches wins; no match gives null.
			return matches.OrderByDescending(p => p.Priority).FirstOrDefault();
		}

		public static IEnumerable<Promotion> GetMatchingPromotions(this IEnumerable<Promotion> promotions, UserSession session, PromotionPlatform platform, int maxDataVersion)
		{
			if (promotions == null || promotions.Count() == 0)
				return null;

			// A null session counts as a non-subscriber with a null user ID.
			string userID = session?.UserID;
			bool userIsSubscriber = session != null && session.HasActiveSubscription;

			// A user listed in AlwaysShowToUserIDs gets the promotion even outside its date
			// window, on another platform or above maxDataVersion, because that test sits outside
			// the other conditions.
			return
				promotions
				.Where(p =>
					(p.WhenStarts <= DateTimeOffset.UtcNow && p.WhenEnds >= DateTimeOffset.UtcNow
					&& p.IsMatchForPlatform(platform)
					&& p.Version <= maxDataVersion

					&& (
						(!p.RestrictToNonSubscribers || (p.RestrictToNonSubscribers && !userIsSubscriber))
						&& (p.RestrictToUserIDs == null || p.RestrictToUserIDs.Count == 0 || p.RestrictToUserIDs.Contains(userID))
						))

					|| (p.AlwaysShowToUserIDs != null && p.AlwaysShowToUserIDs.Count > 0 && p.AlwaysShowToUserIDs.Contains(userID))
					);
		}

		public static string PerformReplacements(this Promotion promotion, string markup, string chooseSubscriptionPageUrl, Func<string, string> webResourceNameTransformer)
		{
			if (promotion == null)
				return null;

			System.Text.StringBuilder sb = new System.Text.StringBuilder(markup);
			// Matches tokens like {PLACEHOLDER:key:value}; the key ends at the first colon and the
			// value ends at the first closing brace.
			System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"\{PLACEHOLDER:([^:]+):([^}]+)\}", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			foreach (System.Text.RegularExpressions.Match m in r.Matches(markup))
			{
				string key = m.Groups[1].Value;
				string value = m.Groups[2].Value;
				string replaceValue = null;

				// For example, {PLACEHOLDER:choose_subscription_url:x} becomes
				// chooseSubscriptionPageUrl, while any other key is replaced by its own value
				// text.
				if (key.ToUpperInvariant() == CHOOSE_SUBSCRIPTION_URL_PLACEHOLDER)
					replaceValue = chooseSubscriptionPageUrl;
				else
					replaceValue = value;

				// Matches are taken from the original markup, and Replace swaps every copy of the
				// token, so a repeated token is fully handled on its first match.
				sb.Replace(m.Value, replaceValue);
			}

			if (webResourceNameTransformer != null)
			{
				// Each web resource name found anywhere in the markup, not only inside
				// placeholders, is swapped for the transformer's result.
				foreach (var webResource in promotion.WebResources)
				{
					var newName = webResourceNameTransformer(webResource);
					sb.Replace(webResource, newName);
				}
			}

			return sb.ToString();
		}

		public static string TransformWebResourceNameSample(string input)
		{
			return input;
		}
	}
}
