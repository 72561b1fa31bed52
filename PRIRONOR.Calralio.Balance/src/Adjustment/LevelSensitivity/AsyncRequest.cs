namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity
{
    /// <summary>
    /// The state of adjustment manager regarding the last async action (e.g Ready to continue)
    /// </summary>
    public enum AsyncRequest
    {
        /// <summary>
        /// No async action to do (normal operation)
        /// </summary>
        None = 0,

        /// <summary>
        /// Reset
        /// </summary>
        Reset,

        /// <summary>
        /// Takea weight
        /// </summary>
        TakeWeight
    }
}
