using System.Collections.Generic;
using QuaviLio.DataSyncFramework;

namespace DataSyncManagerNetFramework.SampleImplementations.NullDataSyncManager {
    /// <summary>
    /// Hands out a single NullSyncItem for every lookup and ignores registration, so any
    /// SyncItemName resolves to it.
    /// </summary>
    public class NullSyncItemProvider : ISyncItemProvider {

        private ISyncItem nullSyncItem;
        private List<ISyncItem> nullSyncItems;

        public NullSyncItemProvider() {
            //Create SyncItem to handle nulls
            nullSyncItem = new NullSyncItem();
            //Add it to the list of SyncItems
            nullSyncItems = new List<ISyncItem>();
            nullSyncItems.Add(nullSyncItem);
        }

        public IEnumerable<ISyncItem> GetAllSyncItems() {
            // Return the list of SyncItems
            return nullSyncItems;
        }

        /// <summary>
        /// The name is ignored, so the provider never returns null and the manager's null checks
        /// never skip a change.
        /// </summary>
        public ISyncItem GetSyncItem(string name) {
            // Return the NullSyncItem
            return nullSyncItem;
        }

        public ISyncItem GetSyncItem<T>() {
            // Return the NullSyncItem
            return nullSyncItem;
        }

        /// <summary>
        /// Registration is dropped; GetAllSyncItems keeps returning only the null item.
        /// </summary>
        public void RegisterSyncItem<T>(ISyncItem item) {
            // Don't perform any action
        }
    }
}
