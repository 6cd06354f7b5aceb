namespace QuaviLio.DataSyncFramework {
    // Outcome of a sync request or of a whole sync.
    public enum DataSyncResult {
        OK = 0,
        Error = 1,
        // The replica's last sync is too old for an incremental sync.
        FullSyncRequired = 2,
        // The server could not be reached.
        NoNetwork = 3
    }
}
