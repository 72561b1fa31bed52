namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Adjustment
{
    /// <summary>
    ///     The state LinearityState published by the
    ///     <see cref="LinearityExecutor" />.
    /// </summary>
    public enum LinearityState
    {
        /// <summary>
        /// Initial value before any state is published.
        /// </summary>
        None,

        /// <summary>
        /// Waiting for the adjustment to be started.
        /// </summary>
        AwaitingStart,

        /// <summary>
        /// Settings confirmed; the executor may proceed.
        /// </summary>
        SettingsConfirmed,

        /// <summary>
        ///     Switching modes
        /// </summary>
        SwitchingMode,

        /// <summary>
        ///     Awaiting mode switch approval at the indicator
        /// </summary>
        AwaitingApprovedModeSwitch,

        /// <summary>
        ///     Zeroing the balance for starting the adjustment
        /// </summary>
        Zeroing,

        /// <summary>
        ///     Starting the adjustment (read the adjustment value)
        /// </summary>
        StartingAdjustment,

        /// <summary>
        ///     Performing the adjustment at the indicator
        /// </summary>
        PerformingAdjustmentInternally,

        /// <summary>
        ///     Waiting for the pan to be empty so that initial zeroing may occur
        /// </summary>
        EmptyPan,

        /// <summary>
        ///     Taking a final measurement on empty pan
        /// </summary>
        EmptyPanMeasurement,

        /// <summary>
        ///     Waits for the user to push the pan for the "no free load" test 
        /// </summary>
        PushPan,

        /// <summary>
        ///     Waiting for the user to place weight #1 to take the first measurement
        /// </summary>
		PutWeightOne,

        /// <summary>
        ///     Measurement WeightOne
        /// </summary>
		MeasurementOne,

        /// <summary>
        ///     Waiting for the user to place weight #2 to take the second measurement
        /// </summary>
		PutWeightTwo,

        /// <summary>
        ///     Measurement WeightTwo
        /// </summary>
		MeasurementTwo,

        /// <summary>
        ///     Waiting for the user to place weight #3 to take the third measurement
        /// </summary>
		PutWeightThree,

        /// <summary>
        ///     Measurement WeightThree
        /// </summary>
		MeasurementThree,

        /// <summary>
        ///     Waiting for the user to place weight #4 to take the fourth measurement
        /// </summary>
		PutWeightFour,

        /// <summary>
        ///     Measurement WeightFour
        /// </summary>
		MeasurementFour,

        /// <summary>
        ///     Waiting for the user to remove weight #1 to take the second part measurement of equal weight approach
        /// </summary>
		RemoveWeightOne,

        /// <summary>
        ///     Measurement 5
        /// </summary>
		MeasurementFive,

        /// <summary>
        ///     Waiting for the user to remove weight #4 to take the third part measurement of equal weight approach
        /// </summary>
		RemoveWeightFour,

        /// <summary>
        ///     Measurement Six
        /// </summary>
		MeasurementSix,

        /// <summary>
        ///     Waiting for the user to remove weight #3 to take the fourth part measurement of equal weight approach
        /// </summary>
		RemoveWeightThree,

        /// <summary>
        ///     Measurement Seven
        /// </summary>
		MeasurementSeven,

        /// <summary>
        ///     Waiting for the user to remove weight #2 to take the fifth part measurement of equal weight approach
        /// </summary>
		RemoveWeightTwo,

        /// <summary>
        ///     Measurement Eight
        /// </summary>
		MeasurementEight,

        /// <summary>
        ///     Waits for the user to acknowledge the end of the test
        /// </summary>
        ReadyToFinish,

        /// <summary>
        ///     Timeout occured or Cancel was pressed
        /// </summary>
        /// <remarks>
        ///     The IExecutor is done with executing because it has
        ///     been canceled or the timeout has occured.
        /// </remarks>
        Finished,
        // Other names the code uses for these values.
        AdjustmentProceeding,
        PushedPanCorrect,
        PushedPanIncorrect,
        MeasuredOneCorrect,
        MeasuredOneIncorrect,
        MeasuredTwoCorrect,
        MeasuredTwoIncorrect,
        MeasuredThreeCorrect,
        MeasuredThreeIncorrect,
        MeasuredFourCorrect,
        MeasuredFourIncorrect,
        PutWeightTwoCorrect,
        PutWeightTwoIncorrect,
        PutWeightFourCorrect,
        PutWeightFourIncorrect,
        PulledPanCorrect,
        PulledPanIncorrect,
        ParkedPanCorrect,
        ParkedPanIncorrect,
        // The names the Tigris balances (part 032) use.
        CalTest2Start, CalTestStart, CeroTaraStart, EnsuringBalanceModeToWeighing, EnsuringBalanceModeToWeighingFinished, InitBalance, LinearityAnalysis, SetZero, Started, Test2Start, Test2StartIntPoint, Test3Start, TestStart, TestStartIntPoint, WaitForBalance, WaitForMode, ZeroEnd, ZeroStart, Results_finished = ReadyToFinish, AdjustmentRequestStop = ReadyToFinish, Select = AwaitingStart, Wait = AwaitingStart, Completed = Finished, Result_history = Finished,
        // The names the laboratory balances (part 007) use.
        Preparing = ZeroStart + 1, FreigabeWaageEntlasten, Ausloesen, CheckFinalLeveling, Undefined_07, Ok_08, NotOk_09, NotOk_10, Ok_11, NotOk_12, Ok_13, NotOk_14, Ok_15, NotOk_16, NotOk_17, NotOk_18, Ok_19, NotOk_20, Ok_21, NotOk_22, Ok_23, NotOk_24, NotOk_25, NotOk_26,
        // The names the OEM balances (part 028) use.
        SwitchingToWeighingMode = SwitchingMode, SETTINGS_MODE_BEFORE_ADJUSTMENT = SwitchingMode, ZeroingTheBalance = Zeroing, ZEROING_BEFORE_ADJUSTMENT = Zeroing, WaitingForService = StartingAdjustment, INITIALIZATION = StartingAdjustment, RunningInternalingTestWeight = PerformingAdjustmentInternally, RunningExternalTestWeight = NotOk_26 + 1, StartNextMethod, SetAdjustmentParametersIfNeeded, Adjusting, ExecutingCommand, Initialized, PreparingAdjustment, PreparingTest, Sleeping, WaitingForBoxClose, WaitingForBoxOpen, WaitingForEnteringWeight, WaitingForWeightDetail, WaitingForWeightRemoval, WarmingUp, Weighing,
        // The names the moisture analyzers (part 027) use.
        EmptyingBalance = EmptyPan, PerformingAdjustment = PerformingAdjustmentInternally, WaitingForPlacingWeight = Weighing + 1, AdjustmentDone, WaitingForLoadingWeight, WaitingForPlacingTestWeight, WaitingForPlacingHalfTestWeight, RemovingForDirectMethod, WaitingForRemovingWeight, ReplaceTestWeightTerminal, WaitingForRemovingWeightTerminal, RemovingForDirectMethodTerminal, ReplaceTestWeight,
        // The names the MarcoPolo balances (part 026) use.
        AdjustingErrorBusy = ReplaceTestWeight + 1, AdjustingErrorOutOfTolerance, AdjustingErrorTimeout, AdjustingNonGLPAwaitingMode, ReadyToStart,
        GLPAdjustmentRequiredToLoad_1, TwoPointAdjustment_OneTestWeight_Or_GLP_AdjustmentRequiredToLoad_1, GLPTwoPointAdjustmentRequiredToLoad_2,
        GLPTwoPointAdjustmentRequiredToLoad_3, GLPFourPointAdjustmentRequiredToLoad_1, GLPFourPointAdjustmentRequiredToLoad_2,
        GLPFourPointAdjustmentRequiredToLoad_3, GLPFourPointAdjustmentRequiredToLoad_4
    }

    /// <summary>
    /// Callback that receives each LinearityState change.
    /// </summary>
    public delegate void LinearityStateEventHandler(LinearityState linearityState);
}
