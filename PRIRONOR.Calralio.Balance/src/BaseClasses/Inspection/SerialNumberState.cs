namespace PRIRONOR.Calralio.Balance.BaseClasses.Inspection
{
    /// <summary>
    ///     States related to the serial number retrieval
    /// </summary>
    public enum SerialNumberState
    {
        /// <summary>
        ///     Waiting until a serial has been entered
        /// </summary>
        Editing,
        /// <summary>
        ///     The balance is switching its mode
        /// </summary>
        SwitchingMode,
        /// <summary>
        ///     Waiting for confirmation of the mode switch
        /// </summary>
		AwaitingModeSwitch,
        /// <summary>
        ///     Waiting for the balance to confirm the mode switch
        /// </summary>
        AwaitingApprovedModeSwitch,
        /// <summary>
        ///     Retrieving of the serial number is in progress
        /// </summary>
        Loading,
        /// <summary>
        ///     Error
        /// </summary>
        Error,
        /// <summary>
        ///     The operator finished the inspection
        /// </summary>
        Finished,
        // Other names the code uses for these values.
        Idle = Editing,
        Waiting = Editing,
        WritingSerialNumber = Loading,
        FinishingState = Loading,
        MeasuringError = Error,
        SerialNumberWritten = Finished,
        FinishState = Finished,
        InServiceMode,
        InUserMode
    }
}
