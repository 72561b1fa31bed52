using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory.UserTemperatureTestHistory
{
    /// <summary>
    ///     Interaction logic for UserTemperatureTestHistoryActivityView.xaml
    /// </summary>
    public partial class UserTemperatureTestHistoryActivityView : UserControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="UserTemperatureTestHistoryActivityView"/> class.
        /// </summary>
        public UserTemperatureTestHistoryActivityView()
        {
            // Code-behind only loads the XAML layout for the user temperature test history view.
            InitializeComponent();
        }
    }
}
