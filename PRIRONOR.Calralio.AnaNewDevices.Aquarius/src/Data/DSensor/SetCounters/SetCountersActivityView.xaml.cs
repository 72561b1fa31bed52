/*
 * Code-behind for the D-sensor set-counters view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Data.DSensor.SetCounters
{
    public partial class SetCountersActivityView : UserControl
    {
        public SetCountersActivityView()
        {
            InitializeComponent();
        }
    }
}
