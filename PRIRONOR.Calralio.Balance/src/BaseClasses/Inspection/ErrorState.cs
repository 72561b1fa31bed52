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
        InvalidSerialNumber,
        // Other names the code uses for these values; a configuration is a state of its own.
        ConnectionError = NoConnection,
        ExecutionFailed = InvalidSerialNumber,
        ConfigurationRequired
    }
}
