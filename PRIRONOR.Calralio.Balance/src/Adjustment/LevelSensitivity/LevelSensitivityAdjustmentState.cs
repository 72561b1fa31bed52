
namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity
{
    /// <summary>
    ///     The state LevelSensitivityAdjustmentState published by the
    ///     <see cref="LevelSensitivityAdjustment" />.
    /// </summary>
    public enum LevelSensitivityAdjustmentState
    {
        /// <summary>
        /// Initial state before the procedure is started; the sequence that follows visits centre,
        /// left rear, left front, right rear and right front in that order.
        /// </summary>
        AwaitingStart,

        /// <summary>
        /// The pan must be empty before the centre zeroing step that follows.
        /// </summary>
        EmptyThePan,

        /// <summary>
        ///     Wait for the empty weighing pan
        /// </summary>
        Awaiting_WeightCenter_Zeroing,

        /// <summary>
        ///     Step 1: Loading the weight in the center of the plate
        /// </summary>
        Awaiting_WeightCenter_Load,

        /// <summary>
        ///     Step 1: Reading the value after loading the weight in the center of the plate
        /// </summary>
        Awaiting_WeightCenter_LoadRead,

        /// <summary>
        ///     Step 2: Unloading the weight in the center of the plate
        /// </summary>
        Awaiting_WeightCenter_Unload,

        /// <summary>
        ///     Step 2: Reading the value after unloading the weight in the center of the plate
        /// </summary>
        Awaiting_WeightCenter_UnloadRead,

        /// <summary>
        /// Left screw is turned half a turn clockwise before the left rear measurement so its
        /// effect shows in that reading.
        /// </summary>
        TurnLeftScrewOneHalfClockwise,

        /// <summary>
        ///     Step 3: Zeroing before loading the weight in the left rear of the plate
        /// </summary>
        Awaiting_WeightLeftRear_Zeroing,

        /// <summary>
        ///     Step 3: Loading the weight in the left rear of the plate
        /// </summary>
        Awaiting_WeightLeftRear_Load,

        /// <summary>
        ///     Step 3: Reading the value after loading the weight in the left rear of the plate
        /// </summary>
        Awaiting_WeightLeftRear_LoadRead,

        /// <summary>
        ///     Step 4: Unloading the weight in the left rear of the plate
        /// </summary>
        Awaiting_WeightLeftRear_Unload,

        /// <summary>
        ///     Step 4: Reading the value after unloading the weight in the left rear of the plate
        /// </summary>
        Awaiting_WeightLeftRear_UnloadRead,

        /// <summary>
        /// A full counterclockwise turn takes the left screw from the half-clockwise position to
        /// half a turn counterclockwise of its start before the left front measurement.
        /// </summary>
        TurnLeftScrewFullCounterClockwise,

        /// <summary>
        /// Zeroing before the weight is loaded in the left front of the plate.
        /// </summary>
        Awaiting_WeightLeftFront_Zeroing,

        /// <summary>
        ///     Step 5: Loading the weight in the left front of the plate
        /// </summary>
        Awaiting_WeightLeftFront_Load,

        /// <summary>
        ///     Step 5: Reading the value after loading the weight in the left front of the plate
        /// </summary>
        Awaiting_WeightLeftFront_LoadRead,

        /// <summary>
        ///     Step 6: Unloading the weight in the left front of the plate
        /// </summary>
        Awaiting_WeightLeftFront_Unload,

        /// <summary>
        ///     Step 6: Reading the value after unloading the weight in the left front of the plate
        /// </summary>
        Awaiting_WeightLeftFront_UnloadRead,

        /// <summary>
        /// Half a turn clockwise returns the left screw to its position before the sequence, so the
        /// right side is measured with the left screw back where it started.
        /// </summary>
        TurnLeftScrewOneHalfClockwiseOrigPos,

        /// <summary>
        /// Zeroing before the weight is loaded in the right rear of the plate.
        /// </summary>
        Awaiting_WeightRightRear_Zeroing,

        /// <summary>
        ///     Step 7: Loading the weight in the right rear of the plate
        /// </summary>
        Awaiting_WeightRightRear_Load,

        /// <summary>
        ///     Step 7: Reading the value after loading the weight in the right rear of the plate
        /// </summary>
        Awaiting_WeightRightRear_LoadRead,

        /// <summary>
        ///     Step 8: Unloading the weight in the right rear of the plate
        /// </summary>
        Awaiting_WeightRightRear_Unload,

        /// <summary>
        ///     Step 8: Reading the value after unloading the weight in the right rear of the plate
        /// </summary>
        Awaiting_WeightRightRear_UnloadRead,

        /// <summary>
        /// The right screw is turned a full turn clockwise before the right front measurement.
        /// </summary>
        TurnRightScrewFullClockwise,

        /// <summary>
        /// Zeroing before the weight is loaded in the right front of the plate.
        /// </summary>
        Awaiting_WeightRightFront_Zeroing,

        /// <summary>
        ///     Step 9: Loading the weight in the right front of the plate
        /// </summary>
        Awaiting_WeightRightFront_Load,

        /// <summary>
        ///     Step 9: Reading the value after loading the weight in the right front of the plate
        /// </summary>
        Awaiting_WeightRightFront_LoadRead,

        /// <summary>
        ///     Step 10: Unloading the weight in the right front of the plate
        /// </summary>
        Awaiting_WeightRightFront_Unload,

        /// <summary>
        ///     Step 10: Reading the value after unloading the weight in the right front of the plate
        /// </summary>
        Awaiting_WeightRightFront_UnloadRead,

        /// <summary>
        /// Half a turn counterclockwise on the right screw, named as the return to its original
        /// position, closes the measuring sequence.
        /// </summary>
        TurnRightScrewOneHalfCounterClockwiseOrigPos,

        /// <summary>
        /// The technician turns the screws identified from the readings.
        /// </summary>
        TurnIdentifiedScrews,

        /// <summary>
        /// Reached once the balance is levelled; precedes Finished.
        /// </summary>
        BalanceLeveled,

        /// <summary>
        /// Terminal state of the procedure.
        /// </summary>
        Finished,
        // The names the Tigris balances (part 032) use.
        GotoRangeRetryStart, GotoTareMc, GotoZeroRetryStart, LevelOff, MountServicePan, Start, ZeroFailed
    }

    /// <summary>
    ///     Represents the state of the buttons (weight Icons) for user instruction.
    /// </summary>
    public enum WeightButtonState
    {
        /// <summary>
        ///     No Focus on the Button (Gray)
        /// </summary>
        NoFocus,
        /// <summary>
        ///     Focus on the button (Green)
        /// </summary>
        Focus,
        /// <summary>
        ///     Turn Screw Clockwise
        /// </summary>
        Clockwise,
        /// <summary>
        ///     Turn Screw Counterclockwise
        /// </summary>
        CounterClockwise,
        /// <summary>
        ///     Turn Screw clockwise twice
        /// </summary>
        Clockwise180,
        /// <summary>
        ///     Turn Screw counterclockwise twice
        /// </summary>
        CounterClockwise180
    }
}
