/*
 * Page that loads a URL, passed in already URL-encoded, and is marked to render modally.
 */
namespace QuaviLio.SatoriReader.Mobile
{
    public class ModalWebContentPageViewModel : WebViewPageViewModel
    {
        public string UrlToLoadUrlEncoded { get; set; }

        public ModalWebContentPageViewModel(string urlToLoadUrlEncoded)
        {
            UrlToLoadUrlEncoded = urlToLoadUrlEncoded;
            ShouldRenderModally = true;
        }
    }
}
