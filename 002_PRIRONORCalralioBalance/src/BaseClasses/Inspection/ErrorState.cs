namespace PRIRONOR.Calralio.Balance.BaseClasses.Inspection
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
        ///     No connection to balance
        /// </summary>
        NoConnection,

        /// <summary>
        ///     Instrument is busy
        /// </summary>
        InstrumentBusy,

        /// <summary>
        ///     The serial number is invalid.
        /// </summary>
        InvalidSerialNumber
    }
}
