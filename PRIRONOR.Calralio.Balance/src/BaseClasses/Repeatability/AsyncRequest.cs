namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability
{
    /// <summary>
    ///     Asynchronous request to be sent to the device to trigger an action.
    /// </summary>
    public enum AsyncRequest
    {
        /// <summary>
        /// No request pending.
        /// </summary>
        None,

        /// <summary>
        /// Confirms that the pan is empty.
        /// </summary>
        ConfirmPanEmpty,

        /// <summary>
        /// Log measurement after the pan is tared.
        /// </summary>
        ConfirmTareWeight,

        /// <summary>
        /// Untare device.
        /// </summary>
        ClearTareWeight,

        /// <summary>
        /// TaRe and log measurement.
        /// </summary>
        TakeWeight,

        /// <summary>
        /// Undo the last measurement.
        /// </summary>
        Undo,

        /// <summary>
        /// Finishing weighings
        /// </summary>
        Finish,

        /// <summary>
        /// Resetting weighings
        /// </summary>
        Reset,

        /// <summary>
        /// Repeating weighings
        /// </summary>
        Repeat,

        /// <summary>
        /// Confirms the test settings.
        /// </summary>
        ConfirmSettings,

        /// <summary>
        /// Confirm preload loaded
        /// </summary>
        ConfirmPreloadOnPan,

        /// <summary>
        /// Confirm the internal weight overload
        /// </summary>
        ConfirmInternalWeightOverload,
        // The names the Tigris balances (part 032) use.
        Abort, Approve = ConfirmPanEmpty, Continue = TakeWeight, Start = ConfirmSettings
    }
}
