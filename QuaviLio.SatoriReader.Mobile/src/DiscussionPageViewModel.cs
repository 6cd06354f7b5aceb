/*
 * Discussion page view model that turns on UseSatoriComment only when the "bugs" discussion
 * configuration loads and includes a comment configuration.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.SimulatedApiControllers;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile
{
    public class DiscussionPageViewModel : WebViewPageViewModel
    {
        SatoriReaderEngine engine;
        public bool UseSatoriComment { get; private set; }

        public DiscussionPageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            var controller = new DiscussionConfigurationController();
            var lookup = await controller.GetAsync("bugs");
            // A null lookup, a failed call or a missing comment configuration all leave
            // UseSatoriComment at its default of false.
            if (lookup != null && lookup.Success && lookup.Result.SatoriCommentConfiguration != null)
            {
                UseSatoriComment = true;
            }
        }
    }
}
