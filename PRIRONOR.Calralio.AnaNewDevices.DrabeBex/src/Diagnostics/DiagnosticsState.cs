namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Diagnostics
{
    /// <summary>
    /// Provides all states for the State machine
    /// </summary>
    public enum DiagnosticsState
    {
        /// <summary>
        /// The diagnostics sequence is ready to work
        /// </summary>
        ReadyState,

        /// <summary>
        /// The diagnostics is failed
        /// </summary>
        FailedState
    }
}
