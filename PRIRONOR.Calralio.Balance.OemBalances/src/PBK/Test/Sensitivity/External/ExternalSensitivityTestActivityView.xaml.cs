/*
 * Code-behind for the external sensitivity test view; its constructor only loads the component
 * tree defined in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.OemBalances.PBK.Test.Sensitivity.External
{
    /// <summary>
    /// Interaction logic for ExternalSensitivityTestActivityView.xaml
    /// </summary>
    public partial class ExternalSensitivityTestActivityView : UserControl
    {
        public ExternalSensitivityTestActivityView()
        {
            InitializeComponent();
        }
    }
}
