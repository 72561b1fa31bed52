/*
 * Code-behind for the service adjustment history screen. Its constructor only loads the XAML
 * layout, so what the screen shows comes from that markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory.ServiceAdjustmentHistory
{
    /// <summary>
    /// Interaction logic for ServiceAdjustmentHistoryActivityView.xaml
    /// </summary>
    public partial class ServiceAdjustmentHistoryActivityView : ActivityView
    {
        public ServiceAdjustmentHistoryActivityView()
        {
            InitializeComponent();
        }
    }
}
