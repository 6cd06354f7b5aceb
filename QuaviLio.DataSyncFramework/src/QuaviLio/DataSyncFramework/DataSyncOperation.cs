namespace QuaviLio.DataSyncFramework {
    // The kind of change a DataSyncChange carries; stored as its name in a replica's change log and
    // sent as its number.
    public enum DataSyncOperation {
        Unknown = 0,
        // A new record.
        Create = 1,
        Update = 2,
        Delete = 3,
        // A change superseded by a later change to the same record.
        Deleted = 4,
        // Nothing was applied; the master keeps no history for it.
        Ignore = 5,
        // The change could not be applied.
        Error = 6
    }
}
