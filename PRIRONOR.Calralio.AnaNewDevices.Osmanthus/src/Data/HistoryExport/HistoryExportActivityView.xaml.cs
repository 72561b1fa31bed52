/*
 * Code-behind of the history export screen; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Data.HistoryExport
{
    public partial class HistoryExportActivityView : UserControl
    {
        public HistoryExportActivityView()
        {
            InitializeComponent();
        }
    }
}
