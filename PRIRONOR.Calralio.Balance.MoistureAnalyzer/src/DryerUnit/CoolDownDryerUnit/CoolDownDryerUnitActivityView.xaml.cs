/*
 * Code-behind of the cool-down dryer unit activity view; it only loads the XAML-defined
 * components.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.CoolDownDryerUnit
{
    public partial class CoolDownDryerUnitActivityView : ActivityView
    {
        public CoolDownDryerUnitActivityView()
        {
            InitializeComponent();
        }
    }
}
