namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment.LeastSquare
{
    /// <summary>
    /// Enum to define the state for the least squire.
    /// </summary>
    public enum LeastSquareLinState
    {
        /// <summary>
        /// Start screen of least square. Wait for starting.
        /// </summary>
        Ready,

        /// <summary>
        /// Error state
        /// </summary>
        Error,

        /// <summary>
        /// Not in state start.
        /// </summary>
        LsLinError,

        /// <summary>
        /// The least square linearity run has started.
        /// </summary>
        LsLinStarted,

        /// <summary>
        /// Loading with weights..
        /// </summary>
        LsLinRunning,

        /// <summary>
        /// Ready to finish...
        /// </summary>
        ReadyToFinish,

        /// <summary>
        /// Finished
        /// </summary>
        LsLinFinished,

        /// <summary>
        /// Do zero state.
        /// </summary>
        DoZeroState,

        /// <summary>
        /// Wrong unit.
        /// </summary>
        WrongUnitState,

        /// <summary>
        /// Changing mode
        /// </summary>
        SwitchingMode,

        /// <summary>
        /// Waiting for approval...
        /// </summary>
        AwaitingApprovedModeSwitch,
        /// <summary>
        /// Writing to device
        /// </summary>
        WriteLsLinToDevice,

        /// <summary>
        /// Writing to device ready
        /// </summary>
        ReadyToWriteLsLinToDevice,
        // Other names the code uses for these values.
        PreparingDevice,
        PreparingDeviceFailed,
        None
    }
}
