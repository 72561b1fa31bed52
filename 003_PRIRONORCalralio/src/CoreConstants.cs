namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Lifecycle states of the core and its device connection.
    /// </summary>
    public enum CoreState
    {
        Uninitialized,
        Initialized,

        Ready,

        ScanningForDevice,
        LoadingDevice,
        IdentifyingDevice,
        UnloadingDevice,
        Connected,
        Disconnecting,

        Connecting,
        Disconnected,

        Shutdowned,

        ReadyToShow
    }

    /// <summary>
    /// Storage partitions of the file store.
    /// </summary>
    public enum FileStorePartition
    {
        Dsm,
        ServiceLibrary,
        Records
    }
}
