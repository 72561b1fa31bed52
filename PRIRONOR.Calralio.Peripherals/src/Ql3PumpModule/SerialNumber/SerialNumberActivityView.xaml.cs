/*
 * Code-behind for the serial number activity view; its constructor only loads the XAML-defined
 * component tree and adds no other logic.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Peripherals.Ql3PumpModule.SerialNumber
{
    /// <summary>
    /// Interaction logic for SerialNumberActivityView.xaml
    /// </summary>
    public partial class SerialNumberActivityView:ActivityView
    {
        public SerialNumberActivityView()
        {
            InitializeComponent();

        }
    }
}
