namespace QuaviLio.DataSyncFramework {
    // Initial: the replica's data is replaced with the master's. Full: the master sends all its
    // records. Incremental: only the changes since the last sync go both ways.
    public enum DataSyncType {
        Initial = 0,
        Full = 1,
        Incremental = 2
    }
}
