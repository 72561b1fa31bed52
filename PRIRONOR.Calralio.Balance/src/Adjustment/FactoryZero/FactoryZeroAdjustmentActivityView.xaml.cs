/*
 * Code-behind for the factory zero adjustment view; it only loads the XAML-defined component.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.FactoryZero
{
    public partial class FactoryZeroAdjustmentActivityView : ActivityView
    {
        public FactoryZeroAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
