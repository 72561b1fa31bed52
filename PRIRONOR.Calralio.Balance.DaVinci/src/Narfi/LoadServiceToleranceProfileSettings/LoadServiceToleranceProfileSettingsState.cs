namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.LoadServiceToleranceProfileSettings
{
    /// <summary>
    /// Possible states of LoadServiceToleranceProfileSettingsActivity
    /// </summary>
    public enum LoadServiceToleranceProfileSettingsState
    {
        /// <summary>
        /// The activity is waiting until the user:
        /// - completes and confirms the LoadMcpToleranceProfileSettingsConfirmationView
        /// </summary>
        AwaitingLoadServiceToleranceProfileSettingsConfirmation,

        /// <summary>
        /// The activity is waiting until there are the new Settings and a reboot occurs.
        /// </summary>
        AwaitingLoadServiceToleranceSettingsProfileLoaded,

        /// <summary>
        /// The user selected wrong settings file be sure your confirmation.
        /// </summary>
        AwaitingWrongSelectionConfirmation,

        /// <summary>
        /// The activity has finished successfully
        /// </summary>
        ReadyToFinish,

        /// <summary>
        /// The switching mode.
        /// </summary>
        SwitchingMode,

        /// <summary>
        /// The activity is finished but not successfully
        /// </summary>
        Finished
    }
}
