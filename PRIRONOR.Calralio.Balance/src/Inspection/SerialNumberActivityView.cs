/*
 * Code-behind for a WPF user control whose only logic is loading the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Balance.Inspection
{
    /// <summary>
    /// Interaction logic for SerialNumberActivityView.xaml
    /// </summary>
    public partial class SerialNumberActivityView : UserControl
    {
        public SerialNumberActivityView()
        {
            InitializeComponent();
        }

    }
}
