/*
 * Page view model that keeps the engine and adds no state or setup beyond its base page.
 */
using QuaviLio.SatoriReader.Mobile.Engine;

namespace QuaviLio.SatoriReader.Mobile
{
    public class DeleteAccountPageViewModel : WebViewPageViewModel
    {
        SatoriReaderEngine engine;

        public DeleteAccountPageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;
        }
    }
}
