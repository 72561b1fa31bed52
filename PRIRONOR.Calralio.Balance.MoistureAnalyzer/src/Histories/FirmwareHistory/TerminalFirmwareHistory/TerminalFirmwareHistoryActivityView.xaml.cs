/*
 * Code-behind for the terminal firmware history screen, a plain UserControl whose constructor only
 * loads its XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory.TerminalFirmwareHistory
{
    /// <summary>
    /// Interaction logic for TerminalFirmwareHistoryActivityView.xaml
    /// </summary>
    public partial class TerminalFirmwareHistoryActivityView : UserControl
    {
        public TerminalFirmwareHistoryActivityView()
        {
            InitializeComponent();
        }
    }
}
