namespace PRIRONOR.Calralio.Balance.BaseClasses.LevelSensor
{
    /// <summary>
    ///     The state LevelSensorAdjustmentState published by the
    ///     <see cref="LevelSensorAdjustmentExecutor" />.
    /// </summary>
    public enum LevelSensorAdjustmentState
    {
        /// <summary>
        ///     Initializing the functionality.
        /// </summary>
        Initializing,

        /// <summary>
        ///     Balance must be switched in Test mode for the adjustment to continue
        /// </summary>
        AwaitingModeSwitch,

        /// <summary>
        ///     Balance is switching mode
        /// </summary>
        SwitchingMode,

        /// <summary>
        ///     Waiting to start the adjustment.
        /// </summary>
        AwaitingStart,

        /// <summary>
        ///     Running pre checks
        /// </summary>
        PreAdjusting,

        /// <summary>
        ///     Waiting until the level sensor adjustment for incline has been calculated.
        /// </summary>
        AwaitingInclineInstrument,

        /// <summary>
        ///     Waiting until the incline adjustment value has been reset
        /// </summary>
        ReadingInclinedInstrument,

        /// <summary>
        ///     Waiting until the level sensor adjustment for level has been calculated..
        /// </summary>
        AwaitingLevelInstrument,

        /// <summary>
        ///     Waiting until the level adjustment value has been reset.
        /// </summary>
        ReadingLeveledInstrument,

        /// <summary>
        /// instrument incline adjusted 
        /// </summary>
        InstrumentInclinationAdjusted,

        /// <summary>
        /// Instrument leveled
        /// </summary>
        InstrumentLeveled,

        /// <summary>
        /// Instrument inclined
        /// </summary>
        InstrumentInclined,


        /// <summary>
        ///     Adjustment was cancelled, or is completed.
        /// </summary>
        Finished,

        /// <summary>
        /// Instrument busy
        /// </summary>
        InstrumentBusy,
        // The names the moisture analyzers (part 027) use.
        BalanceBusy = AwaitingModeSwitch
    }
}
