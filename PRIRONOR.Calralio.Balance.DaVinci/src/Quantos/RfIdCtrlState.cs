namespace PRIRONOR.Calralio.Balance.DaVinci.Quantos
{
    /// <summary>
    /// Rf id control state
    /// </summary>
    public enum RfIdCtrlState
    {
        /// <summary>
        /// The ready state.
        /// </summary>
        Ready,

        /// <summary>
        /// The running state.
        /// </summary>
        Running,

        /// <summary>
        /// The error state.
        /// </summary>
        Error,

        /// <summary>
        /// The run error state.
        /// </summary>
        WrongParameter,
        // Other names the code uses for these values.
        Idle
    }
}
