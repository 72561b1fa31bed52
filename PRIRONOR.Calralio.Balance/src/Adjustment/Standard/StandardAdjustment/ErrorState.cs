namespace PRIRONOR.Calralio.Balance.Adjustment.Standard.StandardAdjustment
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
        ///     to the unit used for the adjustment.
        /// </summary>
        WrongBalanceUnit,

        /// <summary>
        /// The DSM is not set to a unit that can be converted to the unit used for the adjustment,
        /// as WrongBalanceUnit is for the device.
        /// </summary>
        WrongDsmUnit,

        /// <summary>
        ///     Instrument is busy
        /// </summary>
        InstrumentBusy,
        // Other names the code uses for these values.
        None = NoError,
        // The names the Tigris balances (part 032) use.
        UnknownError,
        // The names the laboratory balances (part 007) use.
        GeneralMethodError
    }
}
