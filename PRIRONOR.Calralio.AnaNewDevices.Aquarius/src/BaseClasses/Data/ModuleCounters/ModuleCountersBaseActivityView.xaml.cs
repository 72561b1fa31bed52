/*
 * Code-behind for the counters view: its constructor only builds the controls declared in the
 * XAML.
 */
using System.Windows.Controls;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Data.ModuleCounters
{
    public partial class ModuleCountersBaseActivityView : UserControl
    {
        public ModuleCountersBaseActivityView()
        {
            this.InitializeComponent();
        }
    }
}
