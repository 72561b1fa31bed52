using PRIRONOR.Calralio.Balance.History;
using PRIRONOR.Calralio.History;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory
{
    /// <summary>
    /// A ViewModel for the adjustment history.
    /// </summary>
    public class AdjustmentHistoryActivityViewModel : History.AdjustmentHistoryActivityViewModel
    {
        /// <param name="activity">The <see cref="AdjustmentHistoryActivity"/> being displayed.</param>
        public AdjustmentHistoryActivityViewModel(AdjustmentHistoryActivity activity)
            : base(activity)
        {
            // The second argument names the history item property the column sorts by, so it must
            // match that property name exactly or sorting on the column finds nothing.
            TypeHeaderItem = new HeaderItemViewModel(this, "Type", PRIRONOR.Calralio.Balance.Properties.Text.Method);
            // The load cell temperature column sorts on TemperatureOne, which the provider fills
            // from field 10 of each record.
            LoadCellTemperatureHeaderItem = new HeaderItemViewModel(this, "TemperatureOne", Properties.MoistureAnalyzerText.LoadCellTemperature);
            ReferenceWeightHeaderItem = new HeaderItemViewModel(this, "ReferenceWeight", Properties.MoistureAnalyzerText.ReferenceWeight);
            DeviationFactorHeaderItem = new HeaderItemViewModel(this, "Deviation", Properties.MoistureAnalyzerText.DeviationFactor);
            EnvironmentHeaderItem = new HeaderItemViewModel(this, "EnvironmentMode", PRIRONOR.Calralio.Balance.Properties.Text.EnvironmentMode);
            ValueReleaseHeaderItem = new HeaderItemViewModel(this, "ValueRelease", PRIRONOR.Calralio.Balance.Properties.Text.ValueRelease);
            AutoZeroHeaderItem = new HeaderItemViewModel(this, "AutoZero", PRIRONOR.Calralio.Balance.Properties.Text.AutoZero);
        }
        /// <summary>
        /// The instance holding Properties and logic concerning the HeaderItem relating to the load cell temperature.
        /// </summary>
        public HeaderItemViewModel LoadCellTemperatureHeaderItem { get; }
        /// <summary>
        /// The instance holding Properties and logic concerning the HeaderItem relating to ReferenceWeight.
        /// </summary>
        public HeaderItemViewModel ReferenceWeightHeaderItem { get; }
        /// <summary>
        /// The instance holding Properties and logic concerning the HeaderItem relating to Deviation.
        /// </summary>
        public HeaderItemViewModel DeviationFactorHeaderItem { get; }
        /// <summary>
        /// The instance holding Properties and logic concerning the HeaderItem relating to the EnvironmentMode.
        /// </summary>
        public HeaderItemViewModel EnvironmentHeaderItem { get; }
        /// <summary>
        /// The instance holding Properties and logic concerning the HeaderItem relating to ValueRelease.
        /// </summary>
        public HeaderItemViewModel ValueReleaseHeaderItem { get; }
        /// <summary>
        /// The instance holding Properties and logic concerning the HeaderItem relating to AutoZero.
        /// </summary>
        public HeaderItemViewModel AutoZeroHeaderItem { get; }
    }
}
