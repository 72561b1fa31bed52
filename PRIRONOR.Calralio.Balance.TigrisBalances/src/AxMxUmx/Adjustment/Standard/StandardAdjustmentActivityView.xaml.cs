/*
 * Code-behind for the standard adjustment view; the constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Adjustment.Standard
{
    public partial class StandardAdjustmentActivityView : UserControl
    {
        public StandardAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
