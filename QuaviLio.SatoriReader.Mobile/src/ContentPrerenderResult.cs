/*
 * Carries the output of the prerender step: the page being rendered, its parameters, and a view
 * model, layout and body that have been created but not yet filled. RenderWebContent reads these,
 * initializes the view model and then generates HTML. The computed properties forward to the view
 * model and return false or null when none is set, so they can be read before a model exists.
 */
using System.Collections.Generic;
using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Razor;

namespace QuaviLio.SatoriReader.Mobile
{
    public class ContentPrerenderResult
    {
        public PageIdentifier PageIdentifier { get; set; }
        public Dictionary<string, string> Parameters { get; set; }

        public WebViewPageViewModel ViewModel { get; set; }

        public RazorBase Layout { get; set; }
        public RazorBase Body { get; set; }

        /// <summary>
        /// Returns the view model's flag, or false when no view model is set.
        /// </summary>
        public bool ShouldRenderModally
        {
            get
            {
                if(this.ViewModel == null)
                {
                    return (false);
                }

                return (this.ViewModel.ShouldRenderModally);
            }
        }

        /// <summary>
        /// Forwards the view model's flag, and is false without one.
        /// </summary>
        public bool ShouldOpenInExternalBrowser
        {
            get
            {
                if (this.ViewModel == null)
                {
                    return (false);
                }

                return (this.ViewModel.ShouldOpenInExternalBrowser);
            }
        }

        /// <summary>
        /// Null either when there is no view model or when the view model has no external URL.
        /// </summary>
        public string ExternalUrl
        {
            get
            {
                if (this.ViewModel == null)
                {
                    return (null);
                }

                return (this.ViewModel.ExternalUrl);
            }
        }

        /// <summary>
        /// Stores the references it is given without copying, so the view model and the caller
        /// share the same parameters dictionary.
        /// </summary>
        public ContentPrerenderResult(PageIdentifier pageIdentifier, Dictionary<string, string> parameters, WebViewPageViewModel model, RazorBase layout, RazorBase body)
        {
            this.PageIdentifier = pageIdentifier;
            this.Parameters = parameters;

            this.ViewModel = model;

            this.Layout = layout;
            this.Body = body;
        }
    }
}
