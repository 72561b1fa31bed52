/*
 * Code-behind for the function test screen; it only loads the layout defined in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Checklist.FunctionTest
{
    public partial class FunctionTestActivityView : ActivityView
    {
        public FunctionTestActivityView()
        {
            InitializeComponent();
        }
    }
}
