/*
 * Code-behind for the temperature inspection view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.TigrisBalances.AxMxUmx.Inspection.Temperature
{
    public partial class TemperatureActivityView : UserControl
    {
        public TemperatureActivityView()
        {
            InitializeComponent();
        }
    }
}
