/*
 * Code-behind for the firmware history view; the constructor only loads the XAML-defined layout
 * through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Histories.FirmwareHistory
{
    /// <summary>
    ///     Interaction logic for FirmwareHistoryActivityView.xaml
    /// </summary>
    public partial class FirmwareHistoryActivityView : ActivityView
    {
        public FirmwareHistoryActivityView()
        {
            InitializeComponent();
        }
    }
}
