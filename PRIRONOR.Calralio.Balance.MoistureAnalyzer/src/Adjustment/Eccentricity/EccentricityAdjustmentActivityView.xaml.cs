/*
 * Code-behind for the eccentricity adjustment view; it only loads the layout defined in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.Adjustment.Eccentricity
{
    public partial class EccentricityAdjustmentActivityView : ActivityView
    {
        public EccentricityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
