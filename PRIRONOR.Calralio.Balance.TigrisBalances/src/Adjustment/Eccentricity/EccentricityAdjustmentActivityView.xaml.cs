/*
 * Code-behind for the eccentricity adjustment view; the constructor only loads the XAML-defined
 * layout through InitializeComponent.
 */
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Adjustment.Eccentricity {
    public partial class EccentricityAdjustmentActivityView : ActivityView {
        public EccentricityAdjustmentActivityView() {
            InitializeComponent();
        }
    }
}
