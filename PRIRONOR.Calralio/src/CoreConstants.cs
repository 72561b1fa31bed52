namespace PRIRONOR.Calralio
{
    /// <summary>
    /// Lifecycle states of the core and its device connection.
    /// The device parts name these states in their own words; each such name is an alias of the
    /// state the core sets. A part that throws ConnectionRequiredException unless the core is in
    /// its state, or calls DisconnectAsync from it, means Connected (DisconnectAsync accepts only
    /// Connected); one that offers a reconnect in its state means Disconnected (the state after a
    /// lost connection). Names only shown in a status switch follow the status text shown.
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

        ReadyToShow,

        // A method running on the instrument (001's DirectConnect activity tells it apart from Idle); the core
        // does not set it.
        ExecuteMethod,

        Online = Connected, RunningOnline = Connected, ReadyToUse = Connected, Running = Connected,
        Busy = Connected, ConnectionEstablished = Connected, Usable = Connected,
        BalanceConnected = Connected, ConnectedBalanceInitialized = Connected,
        SimulationStreaming = Connected, Simulation = Connected, MainActivity = Connected,
        DeviceLoaded = Connected, SessionActive = Connected, DeviceSession = Connected,
        MethodOrExecutor = Connected, ActivatingState = Connected, SystemConnected = Connected,
        CommonReady = Connected, IsRepeatable = Connected, PluginLoaded = Connected, Ok = Connected,
        Active = Connected, DeviceConnected = Connected, CONNECTED = Connected,
        ConnectedAndProcess = Connected, CoreRunning = Connected, ReadyToStart = Connected,
        Idle = Connected, Homing = Connected, Maintenance = Connected, AnalyzerMode = Connected,
        Activated = Connected, InvalidAppVersion = Connected,
        NonBlockingInterfaceCommandFailed = Connected, CONNECTED_ERRORB = Connected,
        ReadyReconnecting = Connected, ConnectionLost = Connected, NoConnection = Connected,
        CommunicationError = Connected, LoadSuccessful = Connected, CoreLoggedIn = Connected,
        DeviceNotCommunicating = Connected,
        Suspended = Disconnected, DeviceUninitialized = Disconnected, StateNotConnected = Disconnected,
        Error = Disconnected, NoDeviceFound = Disconnected, DeviceLost = Disconnected,
        AwaitingConnection = Disconnected, ActivationMode = Disconnected,
        DeviceCompleted = Disconnected, LoadingFailed = Disconnected, LoadDeviceFinished = Disconnected,
        Offline = Disconnected, InternalError = Disconnected,
        OnlineOnCalibrationInterrupt = Disconnected, SoftwareUpdateRunning = Disconnected,
        NoDevice = Ready,
        ReconnectingDevice = Connecting, ConnectingStarted = Connecting, Prepare = Connecting,
        DisconnectingDevice = Disconnecting, DisconnectingStarted = Disconnecting,
        Working = Disconnecting,
        Scanning = ScanningForDevice, DeviceScanning = ScanningForDevice,
        SearchForDevices = ScanningForDevice,
        Identifying = IdentifyingDevice, DeviceIdentificating = IdentifyingDevice,
        IdentifyDeviceStarted = IdentifyingDevice,
        DeviceLoading = LoadingDevice, LoadDeviceStarted = LoadingDevice, Init = LoadingDevice,
        Unloading = UnloadingDevice, DeviceUnloading = UnloadingDevice,
        UnloadDeviceStarted = UnloadingDevice,
        DeviceLoadWaiting = Uninitialized, Invalid = Uninitialized,
        Off = Shutdowned, Disposed = Shutdowned, Unknown = Shutdowned, Unloaded = Shutdowned
    }

    /// <summary>
    /// Storage partitions of the file store.
    /// </summary>
    public enum FileStorePartition
    {
        Dsm,
        ServiceLibrary,
        Records,
        // Local configuration files such as mfmt.txt are files the DSM has distributed.
        LocalConfiguration = Dsm
    }
}
