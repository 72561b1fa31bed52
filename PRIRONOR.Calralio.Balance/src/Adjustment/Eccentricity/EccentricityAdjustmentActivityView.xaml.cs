/*
 * Code-behind for the eccentricity adjustment activity view: an ActivityView whose constructor
 * only loads the XAML-defined layout through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.Adjustment.Eccentricity
{
    /// <summary>
    /// Interaction logic for EccentricityAdjustmentActivityView.xaml
    /// </summary>
    public partial class EccentricityAdjustmentActivityView : ActivityView
    {
        #region Constructors

        public EccentricityAdjustmentActivityView()
        {
            InitializeComponent();
        }
        #endregion

    }
}
