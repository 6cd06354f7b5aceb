/*
 * View model for the release schedule page. Its constructor ignores the engine argument and stores
 * no state.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.DataStore;
using Newtonsoft.Json;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile
{
    public class ReleaseScheduleViewModel : WebViewPageViewModel
    {
        public ReleaseScheduleViewModel(SatoriReaderEngine engine)
        {

        }
    }
}
