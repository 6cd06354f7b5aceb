namespace QuaviLio.DataSyncFramework {
    // Which side of a sync a DataSyncManager stands on: the server (master) or a device (replica).
    public enum DataStoreType {
        Master = 0,
        Replica = 1
    }
}
