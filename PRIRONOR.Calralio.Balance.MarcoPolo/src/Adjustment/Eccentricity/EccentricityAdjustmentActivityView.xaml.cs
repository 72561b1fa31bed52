/*
 * Code-behind for the eccentricity adjustment view; its constructor only loads the XAML layout
 * through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Adjustment.Eccentricity
{
    public partial class EccentricityAdjustmentActivityView : ActivityView
    {
        public EccentricityAdjustmentActivityView()
        {
            InitializeComponent();
        }
    }
}
