namespace PRIRONOR.Calralio.Balance.BaseClasses.Repeatability
{
    /// <summary>
    ///     Errors that occur.
    /// </summary>
    public enum ErrorState
    {
        /// <summary>
        ///     There is no error
        /// </summary>
        NoError,

        /// <summary>
        ///     No valid or acceptable weight can be determined.
        /// </summary>
        NoValidWeight,

        /// <summary>
        ///     The device is not set to a valid unit to allow conversion
        ///     to the unit used for the tests.
        /// </summary>
        WrongBalanceUnit,

        /// <summary>
        ///     The device is not set to a valid unit to allow conversion
        ///     to the unit used for the tests.
        /// </summary>
        WrongDsmUnit,

        /// <summary>
        /// The instrument is busy.
        /// </summary>
        InstrumentBusy,

        /// <summary>
        /// The internal weight reported an overload.
        /// </summary>
        InternalWeightOverload,

        /// <summary>
        /// Zeroing failed.
        /// </summary>
        ZeroFailed,
        // Other names the code uses for these values.
        None = NoError,
        // The names the Tigris balances (part 032) use.
        OutOfRange, WrongUnit = WrongBalanceUnit
    }
}
