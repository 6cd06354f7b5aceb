namespace QuaviLio.SatoriReader.Mobile
{
    public static partial class AudioUtilities
    {
        /// <summary>
        /// The pages that play whole articles.
        /// </summary>
        public static bool PageIdentifierIsAnyArticlePlayer(PageIdentifier page)
        {
            return page == PageIdentifier.Article;
        }

        /// <summary>
        /// The pages that play a series' articles one after another.
        /// </summary>
        public static bool PageIdentifierIsAnyClipPlayer(PageIdentifier page)
        {
            return page == PageIdentifier.SeriesAudioPlayer;
        }
    }
}
