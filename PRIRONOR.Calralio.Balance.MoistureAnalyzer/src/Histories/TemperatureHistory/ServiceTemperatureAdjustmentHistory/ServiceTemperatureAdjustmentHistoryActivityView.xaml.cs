using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.ServiceTemperatureAdjustmentHistory
{
    /// <summary>
    /// Interaction logic for ServiceTemperatureAdjustmentHistoryActivityView.xaml
    /// </summary>
    public partial class ServiceTemperatureAdjustmentHistoryActivityView : UserControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ServiceTemperatureAdjustmentHistoryActivityView"/> class.
        /// </summary>
        public ServiceTemperatureAdjustmentHistoryActivityView()
        {
            // Code-behind only loads the XAML layout for the service temperature adjustment
            // history view.
            InitializeComponent();
        }
    }
}
