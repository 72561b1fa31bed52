namespace PRIRONOR.Calralio.Balance.DaVinci.Analytical.McpToleranceProfile
{ 
    /// <summary>
    /// Possible states of LoadMcpToleranceProfileSettingsActivity
    /// </summary>
    public enum LoadMcpToleranceProfileSettingsState
    {
        /// <summary>
        /// The activity is waiting until the user:
        /// - completes and confirms the LoadMcpToleranceProfileSettingsConfirmationView
        /// </summary>
        AwaitingLoadServiceToleranceProfileSettingsConfirmation,

        /// <summary>
        /// The activity has finished successfully
        /// </summary>
        ReadyToFinish,

        /// <summary>
        /// The activity is finished but not successfully
        /// </summary>
        Finished
    }
}
