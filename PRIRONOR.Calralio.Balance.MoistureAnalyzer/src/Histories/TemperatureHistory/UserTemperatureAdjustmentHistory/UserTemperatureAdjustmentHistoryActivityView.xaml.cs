using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.UserTemperatureAdjustmentHistory
{
    /// <summary>
    /// Interaction logic for UserTemperatureAdjustmentHistoryActivityView.xaml
    /// </summary>
    public partial class UserTemperatureAdjustmentHistoryActivityView : UserControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="UserTemperatureAdjustmentHistoryActivityView"/> class.
        /// </summary>
        public UserTemperatureAdjustmentHistoryActivityView()
        {
            // Code-behind only loads the XAML layout for the user temperature adjustment history
            // view.
            InitializeComponent();
        }
    }
}
