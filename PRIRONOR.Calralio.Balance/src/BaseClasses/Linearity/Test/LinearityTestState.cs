/*
 * Lists the states of the linearity test executor, with implicit values 0 (AwaitingStart) to 30
 * (Finished), followed by extra names, some of them aliases that share a value with an earlier
 * member.
 */
namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test
{
    /// <summary>
    ///     The state LinearityTestState published by the
    ///     <see cref="LinearityTestExecutor" />.
    /// </summary>
    public enum LinearityTestState
    {
        AwaitingStart,
        AwaitingSettingsConfirmation,
        SettingsConfirmed,
        SwitchingMode,
        AwaitingApprovedModeSwitch,
        CreatingRecord,
        AwaitingPanEmptyConfirmation,
        Zeroing,
        Taring,
        AwaitingTestWeightTakeoverRequest,
        AwaitingPreloadWeightTakeoverRequest,
        AwaitingPreloadStability,
        AwaitingTestWeightLoadStability,
        AwaitingTestWeightLoad,
        AwaitingPreloadMove,
        AwaitingPreload,
        AwaitingPanEmpty,
        AwaitingEmptyTakeoverRequestTimed,
        AwaitingTestWeightLoadTakeoverRequestTimed,
        AwaitingPreloadWeightTakeoverRequestTimed,
        AwaitingTestWeightUnloadTakeoverRequest,
        AwaitingTestWeightUnloadTakeoverRequestTimed,
        AwaitingTestWeightUnloadStability,
        AwaitingTestWeightUnload,
        AwaitingUnload,
        AwaitingEmptyTakeoverRequest,
        AwaitingEmptyStability,
        TareAfterPreload,
        AwaitingTestWeightTakeoverRequestNoValidWeight,
        ReadyToFinish,
        Finished,
        // Other names the code uses for these values.
        SwitchingModeFailure,
        /// <summary>
        /// Initialized is 32, and MeasuringAbsoluteWeighingTwo is defined as Initialized + 1 (33),
        /// so it moves whenever Initialized moves.
        /// </summary>
        Initialized,
        /// <summary>
        /// PreloadRequest and TestWeightRequest both equal AwaitingPanEmptyConfirmation (6), so the
        /// three names compare equal, cannot be separate labels in one switch, and ToString on 6
        /// may return any one of them.
        /// </summary>
        PreloadRequest = AwaitingPanEmptyConfirmation,
        TestWeightRequest = AwaitingPanEmptyConfirmation,
        // The names the moisture analyzers (part 027) use.
        MeasuringAbsoluteWeighingTwo = Initialized + 1
    }
}
