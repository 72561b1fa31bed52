/*
 * Code-behind for the serial number view; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.SerialNumber
{
    public partial class SerialNumberBaseActivityView : UserControl
    {
        public SerialNumberBaseActivityView()
        {
            InitializeComponent();
        }
    }
}
