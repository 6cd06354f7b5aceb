/*
 * Maps each record type to one sync item, kept in registration order, and looks items up by type
 * or by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaviLio.DataSyncFramework {
    // Keeps one SyncItem per record type, in the order they were registered.
    public class SyncItemProvider : ISyncItemProvider {
        private readonly List<KeyValuePair<Type, ISyncItem>> syncItems = new List<KeyValuePair<Type, ISyncItem>>();

        public IEnumerable<ISyncItem> GetAllSyncItems() {
            return this.syncItems.Select(i => i.Value).ToList();
        }

        public ISyncItem GetSyncItem(string name) {
            // If two items share a name, the one registered earlier wins.
            return this.syncItems.Select(i => i.Value).FirstOrDefault(i => i.Name == name);
        }

        public ISyncItem GetSyncItem<T>() {
            // An unregistered type yields the default pair, whose Value is null.
            return this.syncItems.FirstOrDefault(i => i.Key == typeof(T)).Value;
        }

        // Registering a type again replaces its item.
        public void RegisterSyncItem<T>(ISyncItem item) {
            // Removing first means a re-registered type moves to the end of the order.
            this.syncItems.RemoveAll(i => i.Key == typeof(T));
            this.syncItems.Add(new KeyValuePair<Type, ISyncItem>(typeof(T), item));
        }
    }
}
