/*
 * Code-behind for the temperature history view; the constructor only loads the XAML layout through
 * InitializeComponent, with no further logic.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.TemperatureHistory
{
    /// <summary>
    ///     Interaction logic for TemperatureHistoryActivityView.xaml
    /// </summary>
    public partial class TemperatureHistoryActivityView : ActivityView
    {
        public TemperatureHistoryActivityView()
        {
            InitializeComponent();
        }
    }
}
