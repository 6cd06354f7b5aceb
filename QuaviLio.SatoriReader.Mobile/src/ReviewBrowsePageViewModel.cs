/*
 * Page view model that takes all its behaviour from ReviewSrsPageViewModel, passing the engine and
 * filter to it unchanged and initializing only through its base.
 */
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;

namespace QuaviLio.SatoriReader.Mobile
{
    public class ReviewBrowsePageViewModel : ReviewSrsPageViewModel
    {
        public ReviewBrowsePageViewModel(SatoriReaderEngine engine, string filter)
            : base(engine, filter)
        {
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }
    }
}
