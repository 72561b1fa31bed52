/*
 * Code-behind for the burette workflow test view; it only runs InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Burette.Workflow
{
    public partial class BuretteWorkflowTestActivityView : UserControl
    {
        public BuretteWorkflowTestActivityView()
        {
            InitializeComponent();
        }
    }
}
