/*
 * Sets up an external-browser link to the mobile discussion page for one topic. The current
 * session token is carried in the query string, and initialization adds nothing beyond the base.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;
using QuaviLio.Meltetec.Common;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace QuaviLio.SatoriReader.Mobile
{
    public class DiscussionExternalPageViewModel : WebViewPageViewModel
    {
        SatoriReaderEngine engine;
        string topic;

        public DiscussionExternalPageViewModel(SatoriReaderEngine engine, string topic)
        {
            this.engine = engine;
            this.topic = topic;

            ForceDefaultTheme = false;

            // Session is read in the constructor, so the base page must already provide it by this
            // point.
            var url = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl($"/discussion/mobile/{this.topic}?token={Session.Token}");

            ExternalUrl = url;
            ShouldOpenInExternalBrowser = true;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }
    }
}
