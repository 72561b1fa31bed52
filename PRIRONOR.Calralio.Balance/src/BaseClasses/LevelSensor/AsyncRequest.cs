namespace PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor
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
        /// Reset
        /// </summary>
        Reset,

        /// <summary>
        /// ReadPosition
        /// </summary>
        ReadPosition
    }
}
