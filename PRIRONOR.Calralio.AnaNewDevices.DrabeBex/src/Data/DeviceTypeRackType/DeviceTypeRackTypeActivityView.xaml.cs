/*
 * Code-behind for the device and rack type activity view; its constructor only builds the
 * XAML-defined layout through InitializeComponent.
 */
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.DeviceTypeRackType;
using PRIRONOR.Calralio.Style.Controls;
using System.Windows;
using System.Windows.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Data.DeviceTypeRackType
{
    /// <summary>
    /// Interaction logic for DeviceTypeRackTypeActivityView.xaml
    /// </summary>
    public partial class DeviceTypeRackTypeActivityView : ActivityView
    {
        public DeviceTypeRackTypeActivityView()
        {
            InitializeComponent();
        }
    }
}
