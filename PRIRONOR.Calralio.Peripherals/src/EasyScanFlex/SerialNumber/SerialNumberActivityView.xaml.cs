/*
 * Code-behind for the serial number activity view; the constructor only loads the layout defined
 * in XAML.
 */
using PRIRONOR.Calralio.Style.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PRIRONOR.Calralio.Peripherals.EasyScanFlex.SerialNumber
{
    /// <summary>
    /// Interaction logic for SerialNumberActivityView.xaml
    /// </summary>
    public partial class SerialNumberActivityView : ActivityView
    {
        public SerialNumberActivityView()
        {
            InitializeComponent();
        }
    }
}
