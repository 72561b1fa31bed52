/*
 * External eccentricity test view code-behind; construction just loads its XAML markup through
 * InitializeComponent and adds no behavior.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Test.Eccentricity
{
    public partial class ExternalEccentricityTestActivityView : ActivityView
    {
        public ExternalEccentricityTestActivityView()
        {
            InitializeComponent();
        }
    }
}
