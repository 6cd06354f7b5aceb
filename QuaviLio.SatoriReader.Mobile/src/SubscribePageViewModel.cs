/*
 * Prepares the subscribe page with fine print and a rounded-down count of article sets. It also
 * clears a pending Subscribe navigation target, so later Synchronize pages stop routing back here
 * or picking fast sync options.
 */
using System;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;

namespace QuaviLio.SatoriReader.Mobile
{
    public class SubscribePageViewModel : WebViewPageViewModel
    {
        private SatoriReaderEngine engine;

        public string SubscriptionFinePrintMarkup { get; private set; }
        public int TotalArticlesMoreThan { get; set; }

        public SubscribePageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;
            this.SubscriptionFinePrintMarkup = engine.SubscriptionManager.SubscriptionFinePrintMarkup;
            this.ForceDefaultTheme = true;

            if (NavigationManager.Main.Target?.Identifier == PageIdentifier.Subscribe)
            {
                NavigationManager.Main.Target = null;
            }

            this.TotalArticlesMoreThan = this.GetTotalArticlesMoreThanNumber(10);
        }

        /// <summary>
        /// Rounds the article set count down to a multiple of unit: 57 sets with unit 10 give
        /// remainder 7 and return 50, while 9 sets return 0.
        /// </summary>
        private int GetTotalArticlesMoreThanNumber(int unit)
        {
            var total = this.engine.ArticleHierarchy.ArticleSets.Count;
            var remainder = total % unit;
            return total - remainder;
        }
    }
}
