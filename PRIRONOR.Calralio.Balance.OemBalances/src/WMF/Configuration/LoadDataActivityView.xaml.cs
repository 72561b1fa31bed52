/*
 * Code-behind for the load-data activity view; the constructor only loads the markup-defined
 * layout through InitializeComponent.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.WMF.Configuration
{
    public partial class LoadDataActivityView : ActivityView
    {
        #region CTOR
        public LoadDataActivityView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
