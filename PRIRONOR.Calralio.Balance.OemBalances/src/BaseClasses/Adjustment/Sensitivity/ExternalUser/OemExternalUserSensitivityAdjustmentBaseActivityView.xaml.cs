using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.BaseClasses.Adjustment.Sensitivity.ExternalUser
{
    public partial class ExternalUserSensitivityAdjustmentBaseActivityView : ActivityView
    {
        /// <summary>
        /// Code-behind for the external user sensitivity adjustment view that only loads its
        /// markup.
        /// </summary>
        public ExternalUserSensitivityAdjustmentBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
