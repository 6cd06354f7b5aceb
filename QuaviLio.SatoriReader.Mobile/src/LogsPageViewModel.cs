/*
 * Log viewer page that reads the engine's full log text into LogText during initialization.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile
{
    public class LogsPageViewModel : WebViewPageViewModel
    {
        SatoriReaderEngine engine;

        public string LogText { get; set; }

        public LogsPageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            LogText = await engine.Logger.ReadAllText();
        }
    }
}
