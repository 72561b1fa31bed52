/*
 * Code-behind for the serial-number view; the constructor only builds the component tree declared
 * in the XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.Inspection
{
    /// <summary>
    /// Interaction logic for SerialNumberActivityView.xaml
    /// </summary>
    public partial class SerialNumberActivityView
    {
        public SerialNumberActivityView()
        {
            InitializeComponent();
        }
    }
}
