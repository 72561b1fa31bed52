/*
 * Code-behind for the external sensitivity test view, an ActivityView that only loads its XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Test.Sensitivity
{
    public partial class ExternalSensitivityTestActivityView : ActivityView
    {
        public ExternalSensitivityTestActivityView()
        {
            InitializeComponent();
        }
    }
}
