/*
 * Code-behind for the bridge firmware history screen, a plain UserControl whose constructor only
 * loads its XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory.BridgeFirmwareHistory
{
    /// <summary>
    /// Interaction logic for BridgeFirmwareHistoryActivityView.xaml
    /// </summary>
    public partial class BridgeFirmwareHistoryActivityView : UserControl
    {
        public BridgeFirmwareHistoryActivityView()
        {
            InitializeComponent();
        }
    }
}
