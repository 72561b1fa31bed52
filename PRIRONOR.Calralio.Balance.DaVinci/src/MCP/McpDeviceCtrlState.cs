namespace PRIRONOR.Calralio.Balance.DaVinci.MCP
{
    /// <summary>
    /// MCP device control state
    /// </summary>
    public enum McpDeviceCtrlState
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
        /// The state if an error occurs.
        /// </summary>
        Error
    }
}
