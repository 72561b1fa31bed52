namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.ResetPxStatistics
{
    /// <summary>
    /// Provides all states for the ResetPxStatisticsStateMachine
    /// </summary>
    public enum ResetPxStatisticsState
    {
        /// <summary>
        /// Waiting for statistic selection
        /// </summary>
        WaitStatisticSelectionState,

        /// <summary>
        /// The reset of the statistic is started
        /// </summary>
        ResetState,

        /// <summary>
        /// The reset of the statstic failed
        /// </summary>
        ResetErrorState,

        /// <summary>
        /// The reset of the statistics is done
        /// </summary>
        ResetDoneState
    }
}
