/*
 * Code-behind for the serial-number view, whose constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Data.SerialNumber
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
