namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalService
{
    using PRIRONOR.Calralio.Style.Controls;

    /// <summary>
    /// Interaction logic for ExternalServiceSensitivityBaseAdjustmentActivityView.xaml
    /// </summary>
    public partial class ExternalServiceSensitivityBaseAdjustmentActivityView : ActivityView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalServiceSensitivityBaseAdjustmentActivityView"/> class.
        /// </summary>
        public ExternalServiceSensitivityBaseAdjustmentActivityView()
        {
            // This loads the XAML layout, which defines the reference weight and conventional
            // weight fields and their unit labels.
            this.InitializeComponent();
        }
    }
}
