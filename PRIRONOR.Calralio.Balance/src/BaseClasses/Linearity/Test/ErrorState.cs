namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test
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
        ///     No adjustment weight to create a valid environment to be able to start a test.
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
        /// Cannot zero balance.
        /// </summary>
        TareFailed,

        /// <summary>
        /// The instrument is busy.
        /// </summary>
        InstrumentBusy,
        // Other names the code uses for these values.
        None = NoError
    }
}
