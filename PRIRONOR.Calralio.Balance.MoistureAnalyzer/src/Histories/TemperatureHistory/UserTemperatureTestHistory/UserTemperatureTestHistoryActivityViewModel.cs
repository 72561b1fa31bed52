namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.UserTemperatureTestHistory
{
    /// <summary>
    ///     Represents the user temperature test history activity view model that extends the temperature history activity view model.
    /// </summary>
    public class UserTemperatureTestHistoryActivityViewModel : TemperatureHistoryActivityViewModel
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="UserTemperatureTestHistoryActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">Parent activity of the history.</param>
        public UserTemperatureTestHistoryActivityViewModel(UserTemperatureTestHistoryActivity activity) : base(activity) { }
    }
}
