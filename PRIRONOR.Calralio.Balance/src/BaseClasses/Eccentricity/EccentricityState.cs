
namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
{
    /// <summary>
    ///     The state EccentricityState published by the
    ///     <see cref="EccentricityExecutor" />.
    /// </summary>
    public enum EccentricityState
    {
        /// <summary>
        /// Waiting for the test to be started.
        /// </summary>
        AwaitingStart,

        /// <summary>
        /// Waiting for the user to confirm the settings.
        /// </summary>
        AwaitingSettingsConfirmation,

        /// <summary>
        /// Settings confirmed; the executor may proceed.
        /// </summary>
        SettingsConfirmed,

        /// <summary>
        /// The balance is switching its mode.
        /// </summary>
        SwitchingMode,

        /// <summary>
        /// Waiting for approval of the mode switch.
        /// </summary>
        AwaitingApprovedModeSwitch,

        /// <summary>
        /// Creating the test record.
        /// </summary>
        CreatingRecord,

        /// <summary>
        /// Waiting for the user to confirm that the pan is empty.
        /// </summary>
        AwaitingPanEmptyConfirmation,

        /// <summary>
        /// Zeroing the balance on the empty pan.
        /// </summary>
        Zeroing,

        /// <summary>
        /// Undo path for the centre reference load, taken before the reference reading is taken
        /// over.
        /// </summary>
        AwaitingLoadCenterReferenceUndo,

        /// <summary>
        ///     Waiting for loading the reference weight in the center of the plate
        ///     as a reference.
        /// </summary>
        AwaitingLoadCenterReference,

        /// <summary>
        /// Waiting for loading the weight left front of the plate
        /// </summary>
        AwaitingLoadLeftFront,

        /// <summary>
        /// Waiting for loading the weight left rear of the plate
        /// </summary>
        AwaitingLoadLeftRear,

        /// <summary>
        ///  Waiting for loading the weight right rear of the plate
        /// </summary>
        AwaitingLoadRightRear,

        /// <summary>
        ///  Waiting for loading the weight right front of the plate
        /// </summary>
        AwaitingLoadRightFront,

        /// <summary>
        ///  Waiting for loading the weight left of the plate
        /// </summary>
        AwaitingLoadLeft,

        /// <summary>
        ///  Waiting for loading the weight rear of the plate
        /// </summary>
        AwaitingLoadRear,

        /// <summary>
        /// Waiting for loading the weight right of the plate
        /// </summary>
        AwaitingLoadRight,

        /// <summary>
        ///  Waiting for loading the weight front of the plate
        /// </summary>
        AwaitingLoadFront,

        /// <summary>
        /// Waiting for loading the weight center of the plate
        /// 
        /// </summary>
        AwaitingLoadCenter,

        /// <summary>
        /// Each position has a load, a takeover request, a stability wait and an unload state; a
        /// new position must get all four.
        /// </summary>
        AwaitingWeightTakeoverRequestCenterReference,

        AwaitingWeightTakeoverRequestLeftFront,

        AwaitingWeightTakeoverRequestLeftRear,

        AwaitingWeightTakeoverRequestRightRear,

        AwaitingWeightTakeoverRequestRightFront,

        AwaitingWeightTakeoverRequestLeft,

        AwaitingWeightTakeoverRequestRear,

        AwaitingWeightTakeoverRequestRight,

        AwaitingWeightTakeoverRequestFront,

        AwaitingWeightTakeoverRequestCenter,

        /// <summary>
        /// Timed takeover variants exist only for the centre and the four corners.
        /// </summary>
        AwaitingWeightTakeoverRequestCenterTimed,

        AwaitingWeightTakeoverRequestLeftFrontTimed,

        AwaitingWeightTakeoverRequestLeftRearTimed,

        AwaitingWeightTakeoverRequestRightRearTimed,

        AwaitingWeightTakeoverRequestRightFrontTimed,

        /// <summary>
        ///     Waiting for stability after loading the weight in the center of the plate.
        /// </summary>
        AwaitingLoadStabilityCenterReference,

        /// <summary>
        ///     Waiting for stability after loading the weight left front of the plate.
        /// </summary>
        AwaitingLoadStabilityLeftFront,

        /// <summary>
        ///     Waiting for stability after loading the weight left rear of the plate.
        /// </summary>
        AwaitingLoadStabilityLeftRear,

        /// <summary>
        ///     Waiting for stability after loading the weight right rear of the plate.
        /// </summary>
        AwaitingLoadStabilityRightRear,

        /// <summary>
        /// Waiting for stability after loading the weight right front of the plate.
        /// </summary>
        AwaitingLoadStabilityRightFront,

        /// <summary>
        /// Stability waits for the side positions left, rear, right, front and the final centre.
        /// </summary>
        AwaitingLoadStabilityLeft,

        AwaitingLoadStabilityRear,

        AwaitingLoadStabilityRight,

        AwaitingLoadStabilityFront,

        AwaitingLoadStabilityCenter,

        /// <summary>
        /// Unload states for the centre reference and each position.
        /// </summary>
        AwaitingUnloadCenterReference,

        AwaitingUnloadLeftFront,

        AwaitingUnloadLeftRear,

        AwaitingUnloadRightRear,

        AwaitingUnloadRightFront,

        AwaitingUnloadLeft,

        AwaitingUnloadRear,

        AwaitingUnloadRight,

        AwaitingUnloadFront,

        AwaitingUnloadCenter,

        /// <summary>
        /// Unloads back to centre between corner positions, one per corner.
        /// </summary>
        AwaitingUnloadCenterLf,

        AwaitingUnloadCenterLr,

        AwaitingUnloadCenterRr,

        AwaitingUnloadCenterRf,

        /// <summary>
        /// Takeover and stability wait with the pan empty after the last unload.
        /// </summary>
        AwaitingEmptyTakeoverRequest,

        AwaitingEmptyStability,

        /// <summary>
        /// Entered when the taken weight is not valid.
        /// </summary>
        AwaitingWeightTakeoverRequestNoValidWeight,

        /// <summary>
        /// Waiting for the user to acknowledge the end of the test.
        /// </summary>
        ReadyToFinish,

        /// <summary>
        /// The instrument cannot run the test.
        /// </summary>
        InstrumentNotReady,

        /// <summary>
        /// Terminal state.
        /// </summary>
        Finished,
        // Other names the code uses for these values.
        ReadyToInit,
        SwitchingModeCompleted,
        // Other names the code uses for these values.
        NotReady,
        // The names the Tigris balances (part 032) use.
        EntryPanelRemoveLoad, Idle, LoadCenter1, LoadCenter1RemoveLoad, LoadCenter2, LoadCenter2RemoveLoad, LoadCenter3, LoadCenterWaitingForStabilityMassInited, LoadLB1, LoadLB2, LoadLBWaitingForStabilityMassInited, LoadLF1, LoadLF2, LoadLFWaitingForStabilityMassInited, LoadRB1, LoadRB2, LoadRBWaitingForStabilityMassInited, LoadRF1, LoadRF2, LoadRFWaitingForStabilityMassInited, ModeSwitching, MultiTestFinished, Preload, ReadyToWeigh, WaitForStabilityLineShift1, WaitForStabilityLineShift2, WaitForStabilityLineShift3, WaitForStabilityLineShift4, WaitForStabilityLineShiftLinearityTest, WaitingForStabilityCenter1, WaitingForStabilityLeftBack, WaitingForStabilityLeftFront, WaitingForStabilityRightBack, WaitingForStabilityRightFront,
        // The names the moisture analyzers (part 027) use.
        EmptyingBalance = AwaitingPanEmptyConfirmation, MeasuringPositionTwo = WaitingForStabilityRightFront + 1,
        // The names the MarcoPolo balances (part 026) use.
        Ready = MeasuringPositionTwo + 1, ContinueCheck, Checked, CheckFormatTimesecondWarning, CheckFormatTimesecondWarningForLoadCell,
        CheckFormatStabilityTimeoutWarning, CheckFormatStabilityTimeoutWarningForLoadCell, CheckFormatSensitivityCheckFaulty, Error, Failed,
        ForceAdjustmentRequired, Disabled, CheckFailed
    }
}
