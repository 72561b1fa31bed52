/*
 * States for loading service tolerance profile settings, from awaiting confirmation (zero) through
 * a mode switch to Finished.
 */
namespace PRIRONOR.Calralio.Balance.ToleranceProfile.LoadServiceToleranceProfileSettings
{
    public enum LoadServiceToleranceProfileSettingsState
    {
        AwaitingLoadServiceToleranceProfileSettingsConfirmation,
        AwaitingLoadServiceToleranceSettingsProfileLoaded,
        AwaitingWrongSelectionConfirmation,
        ReadyToFinish,
        SwitchingMode,
        Finished
    }
}
