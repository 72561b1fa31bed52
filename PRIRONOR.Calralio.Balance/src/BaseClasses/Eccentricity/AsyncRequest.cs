namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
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
        /// Requests the eccentricity executor acts on; None marks that no request is pending.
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
        /// Reverts the last measurement.
        /// </summary>
        Undo,
        /// <summary>
        /// Ends the test.
        /// </summary>
        Finish,
        /// <summary>
        /// Resets the test.
        /// </summary>
        Reset,
        /// <summary>
        /// Runs the test again.
        /// </summary>
        Repeat
    }
}
