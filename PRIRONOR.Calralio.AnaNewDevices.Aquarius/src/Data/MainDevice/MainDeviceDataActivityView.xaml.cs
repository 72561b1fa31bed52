/*
 * Code-behind for a WPF UserControl that does nothing beyond loading its markup.
 */
using System.Windows.Controls;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.MainDevice
{
    /// <summary>
    /// Interaction logic for MainDeviceDataActivityView.xaml
    /// </summary>
    public partial class MainDeviceDataActivityView : UserControl
    {
        public MainDeviceDataActivityView()
        {
            // Generated WPF call that loads the XAML content; named elements stay unset until it
            // runs.
            InitializeComponent();
        }

    }
}
