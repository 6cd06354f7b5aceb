/*
 * Shown modally, the sign-up page first probes the site's mobile sign-up form with a
 * connectivity-test request. Only then does it set ExternalUrl to the real form. A status other
 * than OK, or any exception during the probe, leaves ExternalUrl unchanged.
 */
using System;
using System.Threading.Tasks;
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.SatoriReader.Mobile.Engine.Utilities;

namespace QuaviLio.SatoriReader.Mobile
{
    public class SignUpPageViewModel : WebViewPageViewModel
    {
        private SatoriReaderEngine engine;

        public SignUpPageViewModel(SatoriReaderEngine engine)
        {
            this.engine = engine;
            this.ShouldRenderModally = true;
            this.ForceDefaultTheme = true;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            var signUpUrl = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/signup/mobile");
            var signUpUrlConnectivityTest = NetworkUtilities.GetFullyQualifiedSatoriReaderUrl("/signup/mobile?connectivityTestOnly=true");

            // Only point the user to the sign up form if it can actually be reached
            try
            {
                if (await NetworkUtilities.TestUrlAsync(System.Net.Http.HttpMethod.Get, signUpUrlConnectivityTest, null) != System.Net.HttpStatusCode.OK)
                {
                    // Thrown only to jump to the empty catch below, which skips the assignment of
                    // ExternalUrl.
                    throw new Exception("Unexpected HTTP result.");
                }

                this.ExternalUrl = signUpUrl;
            }
            catch { }
        }
    }
}
