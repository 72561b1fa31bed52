namespace PRIRONOR.Calralio.Balance.Adjustment.LevelSensitivity
{
    /// <summary>
    /// Represents the error state of a test.
    /// </summary>
    public enum ErrorState
    {
        /// <summary>
        /// No error.
        /// </summary>
        NoError = 0,

        /// <summary>
        /// No valid weight.
        /// </summary>
        NoValidWeight,

        /// <summary>
        /// Wrong balance unit.
        /// </summary>
        WrongBalanceUnit,

        /// <summary>
        /// Wrong DSM unit.
        /// </summary>
        WrongDsmUnit,

        /// <summary>
        /// Instrument busy
        /// </summary>
        InstrumentBusy,
        // Other names the code uses for these values.
        None = NoError,
        // The names the Tigris balances (part 032) use.
        TooManyZeroRetriesFailed = InstrumentBusy + 1, UnsupportedUnit, ZeroFailedFactory, ZeroFailedLevelSensitivity, ZeroFailedLinearity
    }
}
