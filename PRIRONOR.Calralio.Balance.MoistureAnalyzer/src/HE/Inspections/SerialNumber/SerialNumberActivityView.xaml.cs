/*
 * Code-behind for the serial number view; its constructor only loads the XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Inspections.SerialNumber
{
    public partial class SerialNumberActivityView : ActivityView
    {
        public SerialNumberActivityView()
        {
            InitializeComponent();
        }
    }
}
