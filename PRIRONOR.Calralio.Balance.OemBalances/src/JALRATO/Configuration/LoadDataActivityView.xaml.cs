/*
 * Code-behind for the JALRATO load-data activity view; it only loads the XAML-defined layout, and
 * bindings supply the behaviour.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.JALRATO.Configuration
{
    /// <summary>
    /// Interaction logic for LoadDataActivityView.xaml
    /// </summary>
    public partial class LoadDataActivityView : ActivityView
    {
        public LoadDataActivityView()
        {
            InitializeComponent();
        }
    }
}
