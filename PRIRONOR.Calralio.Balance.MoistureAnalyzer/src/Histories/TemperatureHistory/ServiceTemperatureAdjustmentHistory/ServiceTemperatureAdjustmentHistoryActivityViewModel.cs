namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.ServiceTemperatureAdjustmentHistory
{
    /// <summary>
    ///     Represents the service temperature adjustment history activity view model that extends
    ///     the temperature history activity view model.
    /// </summary>
    public class ServiceTemperatureAdjustmentHistoryActivityViewModel : TemperatureHistoryActivityViewModel
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ServiceTemperatureAdjustmentHistoryActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Parent activity of the history.</param>
        public ServiceTemperatureAdjustmentHistoryActivityViewModel(ServiceTemperatureAdjustmentHistoryActivity activity) : base(activity) { }
    }
}
