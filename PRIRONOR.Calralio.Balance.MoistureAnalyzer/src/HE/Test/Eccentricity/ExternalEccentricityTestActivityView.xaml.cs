/*
 * Code-behind for the external eccentricity test view; its constructor only loads the XAML markup.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.HE.Test.Eccentricity
{
    public partial class ExternalEccentricityTestActivityView : ActivityView
    {
        public ExternalEccentricityTestActivityView()
        {
            InitializeComponent();
        }
    }
}
