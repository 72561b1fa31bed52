namespace PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment
{
    /// <summary>
    ///     Asynchronous request to be sent to the balance to trigger an action.
    /// </summary>
    public enum AsyncRequest
    {
        /// <summary>
        ///     Used for initialization
        /// </summary>
        None,

        /// <summary>
        /// Requests the executor acts on; None marks that no request is pending.
        /// </summary>
        ConfirmSettings,
        /// <summary>
        /// Confirms that the pan is empty.
        /// </summary>
        ConfirmEmptyPan,
        /// <summary>
        /// Takes over the current weight reading.
        /// </summary>
        TakeWeight,
        /// <summary>
        /// Reverts the last step.
        /// </summary>
        Undo,
        /// <summary>
        /// Ends the adjustment.
        /// </summary>
        Finish,
        /// <summary>
        /// Resets the adjustment.
        /// </summary>
        Reset,
        /// <summary>
        /// Runs the adjustment again.
        /// </summary>
        Repeat,
        // The names the Tigris balances (part 032) use.
        AutomaticReset, NoRequest = None, EndExecution = Repeat,
        // The names the laboratory balances (part 007) use.
        RelevelComplete = Repeat
    }
}
