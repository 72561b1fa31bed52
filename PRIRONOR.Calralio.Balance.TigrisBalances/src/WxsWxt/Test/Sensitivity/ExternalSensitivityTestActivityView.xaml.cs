/*
 * Code-behind for the external sensitivity test view, whose constructor only builds the components
 * declared in its XAML.
 */
namespace PRIRONOR.Calralio.Balance.TigrisBalances.WxsWxt.Test.Sensitivity
{
    /// <summary>
    /// Interaction logic for ExternalSensitivityTestActivityView.xaml
    /// </summary>
    public partial class ExternalSensitivityTestActivityView
    {
        public ExternalSensitivityTestActivityView()
        {
            InitializeComponent();
        }
    }
}
