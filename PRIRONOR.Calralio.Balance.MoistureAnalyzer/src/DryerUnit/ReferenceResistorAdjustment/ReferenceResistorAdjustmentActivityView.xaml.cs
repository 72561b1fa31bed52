/*
 * Code-behind for the activity's view; its constructor only loads the markup through
 * InitializeComponent.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.DryerUnit.ReferenceResistorAdjustment
{
    public partial class ReferenceResistorAdjustmentActivityView : ActivityView
    {
        public ReferenceResistorAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
