/*
 * Code-behind for the burette counters view; the constructor only loads the content defined in its
 * XAML.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.SetCounters.Burette
{
    /// <summary>
    /// Interaction logic for WorkflowSetCountersActivityView.xaml
    /// </summary>
    public partial class WorkflowSetCountersActivityView : UserControl
    {
        public WorkflowSetCountersActivityView()
        {
            InitializeComponent();
        }
    }
}
