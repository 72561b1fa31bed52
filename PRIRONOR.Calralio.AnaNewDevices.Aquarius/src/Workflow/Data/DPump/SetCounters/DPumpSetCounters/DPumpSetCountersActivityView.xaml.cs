/*
 * Code-behind for the dPump set-counters view. The constructor only calls InitializeComponent,
 * which loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Data.DPump.SetCounters.DPumpSetCounters
{
    /// <summary>
    /// Interaction logic for DPumpSetCountersActivityView.xaml
    /// </summary>
    public partial class DPumpSetCountersActivityView : UserControl
    {
        public DPumpSetCountersActivityView()
        {
            InitializeComponent();
        }
    }
}
