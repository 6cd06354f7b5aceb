/*
 * Pairs a page with its parameters, as NavigationManager.Target holds it.
 */
using System.Collections.Generic;

namespace QuaviLio.SatoriReader.Mobile
{
    /// <summary>
    /// A page and the parameters it is shown with.
    /// </summary>
    public class PageReference
    {
        public PageIdentifier Identifier { get; set; }
        public Dictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// Starts with an empty dictionary, so parameters can be added without a null check.
        /// </summary>
        public PageReference(PageIdentifier identifier) : this(identifier, new Dictionary<string, string>())
        {
        }

        public PageReference(PageIdentifier identifier, Dictionary<string, string> parameters)
        {
            this.Identifier = identifier;
            // The caller's dictionary is kept by reference, so later changes to it show through.
            this.Parameters = parameters;
        }
    }
}
