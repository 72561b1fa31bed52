/*
 * Enumerates the states of the repeatability executor: fifty-one workflow members valued 0 to 50,
 * further distinct names 51 to 63, and aliases that reuse those values, so several names compare
 * equal and fall into one switch case.
 */
using System.Xml.Serialization;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability
{
    /// <summary>
    ///     The state RepeatabilityState published by the
    ///     <see cref="RepeatabilityExecutor" />.
    /// </summary>
    public enum RepeatabilityState
    {
        AwaitingStart,
        SettingsConfirmed,
        SwitchingMode,
        SwitchingModeToUser,
        CreatingRecord,
        AwaitingApprovedModeSwitch,
        AwaitingPanEmptyConfirmation,
        Zeroing,
        AwaitingTareWeight,
        AwaitingTareWeightTakeoverRequest,
        Taring,
        AwaitingWeightTakeoverRequest,
        AwaitingLoad,
        AwaitingLoadStability,
        AwaitingUnload,
        AwaitingEmptyTakeoverRequest,
        AwaitingEmptyStability,
        ReadyToFinish,
        Finished,
        FinishedForReset,
        FinishedForRepeat,
        /// <summary>
        /// AwaitingSettingsConfirmation is 21, which is above Finished (18), so any check by
        /// numeric range includes or excludes it by that position rather than by its name.
        /// </summary>
        AwaitingSettingsConfirmation,
        RepeatPoint,
        BeginDelay,
        CheckIfFinished,
        /// <summary>
        /// AwaitingTestWeightTakeoverRequest is 25, and WaitingForWeightStable below is an alias of
        /// it, just as PlacePreloadWeight is an alias of the next member (26).
        /// </summary>
        AwaitingTestWeightTakeoverRequest,
        AwaitingPreloadWeightTakeoverRequest,
        AwaitingInternalWeightLoad,
        AwaitingInternalWeightLoaded,
        AwaitingTestWeightLoadStability,
        AwaitingTestWeightLoadStabilityTimer,
        AwaitingInternalWeightUnload,
        AwaitingInternalWeightUnloaded,
        AwaitingUnloadInternalWeightStability,
        AwaitingUnloadInternalWeightStabilityTimer,
        TakingMeasurement,
        TakingMeasurementUnloaded,
        InternalWeightLoadOverload,
        InternalWeightUnloadOverload,
        AwaitingTestWeightTakeoverRequestNoValidWeight,
        AwaitingAfterZeroRemoveWeight,
        AwaitingTestWeightTakeoverRequest2,
        AwaitingTestWeightLoad,
        AwaitingTestWeightUnload,
        AwaitingWithoutTestWeight,
        AwaitingWithoutTestWeightTakeoverRequest,
        AwaitingWithoutTestWeightTakeoverRequest2,
        TakingWithoutTestWeightMeasurement,
        AwaitingTestWeightUnloadUndo,
        AwaitingWithoutTestWeightUndo,
        AwaitingTestWeightTakeoverRequestUndo,
        // Other names the code uses for these values.
        Initial,
        PreValidate,
        /// <summary>
        /// BalanceError is 53, and the Error alias below shares that value.
        /// </summary>
        BalanceError,
        SettingBalanceMode,
        Created,
        AwaitingServiceSwitch,
        /// <summary>
        /// NotStarted is 57, and the Tigris names follow implicitly from 58 to 62. StartWorkflow is
        /// WaitingForSwitchBalanceMode + 1 (63), so inserting a member above this line shifts all
        /// of them.
        /// </summary>
        NotStarted,
        // The names the Tigris balances (part 032) use.
        Aborted, CriticalPart, PreloadInit, WaitingForAdjustmentFinish, WaitingForSwitchBalanceMode, PlacePreloadWeight = AwaitingPreloadWeightTakeoverRequest,
        // Their external window ABA test's names for the steps of this base's window ABA test.
        Waiting = SettingsConfirmed, ZeroCompensation = AwaitingPanEmptyConfirmation, WaitingForSetZero = Zeroing, WaitingForZeroRange = AwaitingEmptyStability,
        /// <summary>
        /// These aliases map names onto existing values: WaitingToRemoveTestWeight is 40 and
        /// WaitingToLoadTestWeight is 42, which leaves 41 to WaitingForContinue on the next line.
        /// </summary>
        WaitingToRemoveTestWeight = AwaitingAfterZeroRemoveWeight, WaitingToLoadTestWeight = AwaitingTestWeightLoad, WaitingForWeightStable = AwaitingTestWeightTakeoverRequest,
        WaitingForContinue = AwaitingTestWeightTakeoverRequest2, MeasurementPart = TakingMeasurement, WaitingForUnloadTestWeight = AwaitingTestWeightUnload,
        /// <summary>
        /// WaitingForMeasurementInterruptionResponse equals
        /// AwaitingTestWeightTakeoverRequestNoValidWeight, value 39.
        /// </summary>
        WaitingForMeasurementInterruptionResponse = AwaitingTestWeightTakeoverRequestNoValidWeight,
        // The names the DropLet balances (part 017) use.
        None = AwaitingStart, Error = BalanceError, StartWorkflow = WaitingForSwitchBalanceMode + 1
    }
}
