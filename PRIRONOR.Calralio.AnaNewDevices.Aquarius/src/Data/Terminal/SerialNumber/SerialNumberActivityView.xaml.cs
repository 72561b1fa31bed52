/*
 * Code-behind for the terminal serial-number view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.Terminal.SerialNumber
{
    public partial class SerialNumberActivityView : UserControl
    {
        public SerialNumberActivityView()
        {
            InitializeComponent();
        }
    }
}
