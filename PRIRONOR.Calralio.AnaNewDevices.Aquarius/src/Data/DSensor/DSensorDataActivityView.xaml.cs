/*
 * Code-behind for a WPF UserControl that does nothing beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModifyMultipleData;
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.DeviceProperties;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DSensor
{
    /// <summary>
    /// Interaction logic for DSensorDataActivityView.xaml
    /// </summary>
    public partial class DSensorDataActivityView : UserControl
    {
        public DSensorDataActivityView()
        {
            // Generated WPF call that loads the XAML content; named elements stay unset until it
            // runs.
            InitializeComponent();
        }

    }
}
