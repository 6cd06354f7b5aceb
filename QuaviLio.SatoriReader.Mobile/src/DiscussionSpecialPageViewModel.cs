/*
 * Discussion page for a given topic, with an optional highlighted comment. Initialization fetches
 * the discussion configuration under the fixed key "bugs". When the fetch succeeds and contains a
 * comment configuration, that configuration is stored; in every other case
 * ErrorLoadingConfiguration is set. After InitializeAsync, exactly one of the two has been
 * assigned.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.SatoriReader.Mobile.SimulatedApiControllers;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile
{
    public class DiscussionSpecialPageViewModel : WebViewPageViewModel
    {
        SatoriReaderEngine engine;
        
        public string Topic { get; private set; }
        public string HighlightedCommentID { get; private set; }

        public SatoriReaderWebContentEngine.ResultModels.SatoriCommentConfiguration SatoriCommentConfiguration { get; private set; }
        public bool ErrorLoadingConfiguration { get; private set; }

        public DiscussionSpecialPageViewModel(SatoriReaderEngine engine, string topic, string highlightedCommentID)
        {
            this.engine = engine;
            Topic = topic;
            HighlightedCommentID = highlightedCommentID;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            var controller = new DiscussionConfigurationController();
            var lookup = await controller.GetAsync("bugs");
            // The checks short-circuit, so Result is only read after the lookup is known to be
            // non-null and successful.
            if (lookup != null && lookup.Success && lookup.Result.SatoriCommentConfiguration != null)
            {
                SatoriCommentConfiguration = lookup.Result.SatoriCommentConfiguration;
            }
            else
            {
                ErrorLoadingConfiguration = true;
            }
        }
    }
}
