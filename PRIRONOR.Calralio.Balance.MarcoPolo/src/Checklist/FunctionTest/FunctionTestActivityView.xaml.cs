/*
 * Code-behind for the function-check view, which only loads its markup through
 * InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Checklist.FunctionTest
{
    public partial class FunctionTestActivityView : ActivityView
    {
        public FunctionTestActivityView()
        {
            InitializeComponent();
        }
    }
}
