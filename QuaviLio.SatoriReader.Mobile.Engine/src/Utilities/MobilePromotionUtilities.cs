/*
 * Extension methods that pick the promotion to show on this device and confirm its web resources
 * are already saved locally. GetTopMatchingReadyPromotionAsync maps the platform and lets
 * GetTopMatchingPromotion choose one promotion. It returns that promotion only when
 * WebResourcesArePresentAsync finds every resource file, named by
 * TransformWebResourceNameToMobileFileName, in the promotions directory.
 */
using QuaviLio.Meltetec.Common;
using Newtonsoft.Json;
using NodaTime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
    public static class MobilePromotionUtilities
    {
        private static readonly int MAX_KNOWN_DATA_VERSION = 1;
        public static async Task<Promotion> GetTopMatchingReadyPromotionAsync(this IEnumerable<Promotion> promotions, UserSession session, Platform platform)
        {
            // Null or empty input returns null; Count() walks the whole sequence to find out.
            if (promotions == null || promotions.Count() == 0)
            {
                return null;
            }

            PromotionPlatform dataplatform = PromotionPlatform.All;
            // Any platform other than iOS maps to Android, so the All default is always replaced.
            switch (platform)
            {
                case Platform.iOS:
                    dataplatform = PromotionPlatform.iOS;
                    break;
                case Platform.Android:
                    dataplatform = PromotionPlatform.Android;
                    break;
                default:
                    dataplatform = PromotionPlatform.Android;
                    break;

            }

            Promotion topMatchingPromotion = promotions.GetTopMatchingPromotion(session, dataplatform, MAX_KNOWN_DATA_VERSION);
            // Only the single top match is tested. If its files are missing the result is null,
            // and lower-ranked promotions are not tried.
            if (topMatchingPromotion != null)
            {
                if (await topMatchingPromotion.WebResourcesArePresentAsync())
                {
                    return topMatchingPromotion;
                }
            }
            return null;
        }

        public static async Task<bool> WebResourcesArePresentAsync(this Promotion promotion)
        {
            if (promotion == null)
            {
                return false;
            }

            SatoriReaderEngine engine = SatoriReaderEngine.Current;
            // Stops at the first missing file; a promotion with no resources counts as present.
            foreach (string resource in promotion.WebResources)
            {
                string mobileFileName = TransformWebResourceNameToMobileFileName(resource);
                if (await engine.FileManager.FileExistsAsync(mobileFileName, Constants.Directories.PROMOTION_WEB_RESOURCES_DIRECTORY_NAME))
                {
                    continue;
                }
                return false;
            }
            return true;
        }

        static public string TransformWebResourceNameToMobileFileName(string input)
        {
            if (input == null) return null;
            int lastSlashPosition = input.LastIndexOf("/");
            string resourceName = input;
            string othersegment = "";
            // Splits only when a slash exists and is not the last character. For example,
            // "img/v1.2/pic.png" becomes "img_v1_2_pic.png", while "dir/" or a name without
            // slashes comes back unchanged.
            if (lastSlashPosition > -1 && lastSlashPosition < input.Length - 1)
            {
                resourceName = input.Substring(lastSlashPosition + 1);
                othersegment = input.Substring(0, lastSlashPosition + 1);
            }

            // Replace other special characters
            othersegment = othersegment.Replace(":", "_");
            othersegment = othersegment.Replace("/", "_");
            othersegment = othersegment.Replace(".", "_");
            othersegment = othersegment.Replace("+", "_");
            othersegment = othersegment.Replace("?", "_");
            othersegment = othersegment.Replace("&", "_");
            othersegment = othersegment.Replace("=", "_");

            // Characters after the last slash are kept as they are, so "a/b.png?v=2" yields
            // "a_b.png?v=2".
            return othersegment + resourceName;
        }

    }
}
