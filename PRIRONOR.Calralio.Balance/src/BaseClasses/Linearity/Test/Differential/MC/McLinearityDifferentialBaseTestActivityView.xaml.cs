/*
 * Code-behind for the activity's view; it only loads the markup-defined layout through
 * InitializeComponent and holds no logic of its own.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.Style;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.BaseClasses.Linearity.Test.Differential.MC
{
    /// <summary>
    /// Interaction logic for McLinearityDifferentialBaseTestActivityView.xaml
    /// </summary>
    public partial class McLinearityDifferentialBaseTestActivityView : ActivityView
    {
        public McLinearityDifferentialBaseTestActivityView()
        {
            InitializeComponent();
        }
    }
}
