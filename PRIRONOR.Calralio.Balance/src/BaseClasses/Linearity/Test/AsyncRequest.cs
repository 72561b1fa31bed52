namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test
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
        /// Confirm test settings.
        /// </summary>
        ConfirmSettings,

        /// <summary>
        /// Log measurement after the pan is reported as empty.
        /// </summary>
        ConfirmPanEmpty,

        /// <summary>
        /// Confirm preload loaded
        /// </summary>
        ConfirmPreloadOnPan,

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
        /// Repeat weighings
        /// </summary>
        Repeat
    }
}
