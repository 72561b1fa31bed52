/*
 * Code-behind for the firmware history view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.DaVinci.Narfi.FirmwareHistory
{
    public partial class FirmwareHistoryActivityView: UserControl 
    {
        public FirmwareHistoryActivityView()
        {
            InitializeComponent();
        }
    }
}
