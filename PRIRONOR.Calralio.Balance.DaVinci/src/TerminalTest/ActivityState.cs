namespace PRIRONOR.Calralio.Balance.DaVinci.TerminalTest
{
    /// <summary>
    /// The activity state.
    /// </summary>
    public enum ActivityState
    {
        /// <summary>
        /// The ready state.
        /// </summary>
        ReadyToFinish,

        /// <summary>
        /// The running test state.
        /// </summary>
        RunningTest,

        /// <summary>
        /// The test not supported state.
        /// </summary>
        TestNotSupported
    }
}
