using System.Collections.Generic;

namespace QuaviLio.DataSyncFramework {
    // Basically a collection of data sync changes together with a few bits of metadata.
    // Used internally; not surfaced to outside code.
    class DataSyncChangeSet {
        /// <summary>
        /// Holds at most one page; for incremental pages the manager has already removed Ignore
        /// changes from it.
        /// </summary>
        public IEnumerable<DataSyncChange> Changes { get; set; }
        /// <summary>
        /// Set when the query returned more than the page limit, even if Ignore filtering left this
        /// page short.
        /// </summary>
        public bool HasMore { get; set; }
        /// <summary>
        /// Null for a replica's initial request, which sends no changes.
        /// </summary>
        public PageState NewPageState { get; set; }
    }
}
