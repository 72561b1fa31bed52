/*
 * External sensitivity test view code-behind; all its content comes from XAML, which
 * InitializeComponent loads in the constructor.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.Sensitivity
{
    public partial class ExternalSensitivityTestActivityView : ActivityView
    {
        public ExternalSensitivityTestActivityView()
        {
            InitializeComponent();
        }
    }
}
