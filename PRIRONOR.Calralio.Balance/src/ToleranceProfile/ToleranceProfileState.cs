/*
 * States of the tolerance profile activity: a start state, many confirmation waits for selection,
 * creation, calibration, filter and min-weigh steps, then mode switch, finish, error and no-data
 * states.
 */
namespace PRIRONOR.Calralio.Balance.ToleranceProfile
{
    public enum ToleranceProfileState
    {
        AwaitingStart,
        AwaitingSelectionConfirmation,
        AwaitingToleranceProfileSelectionConfirmation,
        AwaitingNewToleranceProfileSelectionConfirmation,
        AwaitingFilterSettingsConfirmation,
        AwaitingLoadingToleranceProfileToBalanceConfirmation,
        AwaitingMinWeighValidationConfirmation,
        AwaitingNewToleranceProfileCreationConfirmation,
        AwaitingToleranceProfileCalibrationSelectionConfirmation,
        AwaitingToleranceProfileWithoutCalibrationConfirmation,
        AwaitingNoCalibrationAvailableConfirmation,
        AwaitingToleranceProfileFilterSettingsConfirmation,
        /// <summary>
        /// TestMinWeighInternalConfirmantion breaks the Awaiting prefix of the neighbouring
        /// confirmation states.
        /// </summary>
        TestMinWeighInternalConfirmantion,
        AwaitingGenerateMinWeighDataConfirmation,
        AwaitingEditToleranceProfileFinishConfirmation,
        AwaitingWithoutMinweighConfirmation,
        AwaitingConnectionErrorConfirmation,
        AwaitingWrongSelectionConfirmation,
        SwitchingMode,
        ReadyToFinish,
        WaitForFinish,
        Finished,
        Error,
        NoDataFound,
        AwaitingNoDataFoundConfirmation,
        AwaitingNoMasterFileDataFoundConfirmation,
        /// <summary>
        /// InResetMode and StartAgain come last, after the finish, error and no-data states.
        /// </summary>
        InResetMode,
        StartAgain, 
    }
}
