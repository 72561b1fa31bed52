/*
 * Code-behind for the temperature view as a plain WPF user control; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    /// <summary>
    /// Interaction logic for TemperatureActivityView.xaml
    /// </summary>
    public partial class TemperatureActivityView : UserControl
    {
        public TemperatureActivityView()
        {
            InitializeComponent();
        }

    }
}
