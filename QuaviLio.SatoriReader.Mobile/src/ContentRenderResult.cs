/*
 * Carries the final output of a render: the page that was shown, the generated HTML, or an
 * external URL in place of HTML.
 */
using System.Collections.Generic;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Razor;

namespace QuaviLio.SatoriReader.Mobile
{
    public class ContentRenderResult
    {
        public PageIdentifier PageIdentifier { get; set; }
        /// <summary>
        /// Left null on the invalid-page error result.
        /// </summary>
        public Dictionary<string, string> Parameters { get; set; }
        
        /// <summary>
        /// Null when ExternalUrl is set, because no template is filled for external pages.
        /// </summary>
        public string Html { get; set; }
        public bool ShouldRenderModally { get; set; }
        public string ExternalUrl { get; set; }
    }
}
