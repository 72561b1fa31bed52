/*
 * Code-behind for the MC sensitivity test view, an ActivityView that only loads its XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Sensitivity.MC
{
    public partial class McSensitivityTestActivityView : ActivityView
    {
        public McSensitivityTestActivityView()
        {
            InitializeComponent();
        }
    }
}
