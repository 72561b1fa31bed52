/*
 * Code-behind for the system number screen; it only loads the layout defined in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.Data.SystemNumber
{
    public partial class SystemNumberActivityView : ActivityView
    {
        public SystemNumberActivityView()
        {
            InitializeComponent();
        }
    }
}
