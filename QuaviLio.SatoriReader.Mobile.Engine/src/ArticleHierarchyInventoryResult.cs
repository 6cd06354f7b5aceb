/*
 * Wraps a list of inventory result items, which the constructor creates empty so it starts
 * non-null.
 */
using System.Collections.Generic;

namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public class ArticleHierarchyInventoryResult
    {
        /// <summary>
        /// The public setter means a caller can still replace or null this list.
        /// </summary>
        public List<ArticleHierarchyInventoryResultItem> Items { get; set; }


        public ArticleHierarchyInventoryResult()
        {
            Items = new List<ArticleHierarchyInventoryResultItem>();
        }

    }
}
