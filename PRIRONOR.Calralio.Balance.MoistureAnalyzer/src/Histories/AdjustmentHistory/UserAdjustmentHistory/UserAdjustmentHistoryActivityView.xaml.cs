/*
 * Code-behind for the user adjustment history screen. Its constructor only loads the XAML layout,
 * so the screen's content comes from that markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.AdjustmentHistory.UserAdjustmentHistory
{
    /// <summary>
    /// Interaction logic for UserAdjustmentHistoryActivityView.xaml
    /// </summary>
    public partial class UserAdjustmentHistoryActivityView : ActivityView
    {
        public UserAdjustmentHistoryActivityView()
        {
            InitializeComponent();
        }
    }
}
