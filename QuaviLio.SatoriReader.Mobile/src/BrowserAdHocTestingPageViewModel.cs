/*
 * A web view page model that adds nothing to WebViewPageViewModel.
 */
namespace QuaviLio.SatoriReader.Mobile
{
    public class BrowserAdHocTestingPageViewModel : WebViewPageViewModel
    {
        public BrowserAdHocTestingPageViewModel()
        {
        }
    }
}
