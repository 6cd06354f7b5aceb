/*
 * Describes an article set image that may be loaded lazily. Classes is fixed at construction,
 * while the code, image name and local-availability flag can still be changed afterwards.
 */
namespace QuaviLio.SatoriReader.Mobile
{
    public class LazyArticleSetImageViewModel
    {
        public string ArticleSetCode { get; set; }
        public string ImageName { get; set; }
        public bool ImageIsAvailableLocally { get; set; }
        public string Classes { get; private set; }

        public LazyArticleSetImageViewModel(string articleSetCode, string imageName, bool imageIsAvailableLocally, string classes)
        {
            ArticleSetCode = articleSetCode;
            ImageName = imageName;
            ImageIsAvailableLocally = imageIsAvailableLocally;
            Classes = classes;
        }
    }
}
