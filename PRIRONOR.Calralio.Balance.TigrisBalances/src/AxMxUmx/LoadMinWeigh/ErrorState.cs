namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.LoadMinWeigh 
{
    /// <summary>
    /// Error state of the load min weigh activity.
    /// </summary>
    public enum ErrorState
    {
        /// <summary>
        /// Set to zero so a default-initialised value reads as no error.
        /// </summary>
        NoError = 0,
        /// <summary>
        /// Load MinWeigh run failed.
        /// </summary>
        LoadMinWeighFailed,
        /// <summary>
        /// Instrument busy.
        /// </summary>
        InstrumentBusy
    }
}
