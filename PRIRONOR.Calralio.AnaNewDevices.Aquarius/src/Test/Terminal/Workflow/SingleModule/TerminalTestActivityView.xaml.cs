/*
 * Code-behind for the single-module terminal test view; it only calls InitializeComponent.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.Terminal.Workflow.SingleModule
{
    public partial class TerminalTestActivityView : UserControl
    {
        public TerminalTestActivityView()
        {
            InitializeComponent();
        }
    }
}
