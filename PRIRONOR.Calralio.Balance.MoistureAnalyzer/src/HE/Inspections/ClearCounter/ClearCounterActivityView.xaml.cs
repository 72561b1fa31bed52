/*
 * Code-behind for the counter-clearing view; its constructor only loads the XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Inspections.ClearCounter
{
    public partial class ClearCounterActivityView : ActivityView
    {
        public ClearCounterActivityView()
        {
            InitializeComponent();
        }
    }
}
