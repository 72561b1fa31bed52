namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment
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
        // The names the Tigris balances (part 032) use.
        Exit, NewAdjustmentRequest, Start = None, Done = Finish, Cancel = Reset, NewAdjustmentReqAfterSuccessfulLinearity = Finish, SuccessfulLinearity = Repeat
    }
}
