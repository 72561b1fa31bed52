namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.UserTemperatureAdjustmentHistory
{
    /// <summary>
    ///     Represents the user temperature adjustment history activity view model that extends the temperature history activity view model.
    /// </summary>
    public class UserTemperatureAdjustmentHistoryActivityViewModel : TemperatureHistoryActivityViewModel
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="UserTemperatureAdjustmentHistoryActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Parent activity of the history.</param>
        public UserTemperatureAdjustmentHistoryActivityViewModel(UserTemperatureAdjustmentHistoryActivity activity) : base(activity) { }
    }
}
