namespace PRIRONOR.Calralio.Balance.BaseClasses.Eccentricity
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
        /// The DSM is not set to a unit that can be converted to the unit used for the tests, as
        /// WrongBalanceUnit is for the device.
        /// </summary>
        WrongDsmUnit,

        /// <summary>
        ///     Instrument is busy
        /// </summary>
        InstrumentBusy,
        // Other names the code uses for these values.
        None = NoError,
        // The names the MarcoPolo balances (part 026) use.
        Error = InstrumentBusy + 1
    }
}
