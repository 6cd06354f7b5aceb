/*
 * Pairs a version header type with that header's value for a web resource.
 */
namespace QuaviLio.SatoriReader.Mobile.Engine.Utilities
{
    public class WebResourceVersionInfo
    {
        public WebResourceVersionHeaderType VersionHeaderType { get; set; }
        public string VersionHeaderValue { get; set; }
    }
}
