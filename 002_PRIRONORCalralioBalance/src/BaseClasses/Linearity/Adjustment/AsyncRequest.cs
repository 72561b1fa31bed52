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
        Repeat
    }
}
