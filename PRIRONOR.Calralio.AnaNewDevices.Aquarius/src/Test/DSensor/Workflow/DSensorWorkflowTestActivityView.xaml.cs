/*
 * Code-behind for the DSensor workflow test view; construction only runs InitializeComponent to
 * build the XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.DSensor.Workflow
{
    /// <summary>
    /// Interaktionslogik für DSensorWorkflowTestActivityView.xaml
    /// </summary>
    public partial class DSensorWorkflowTestActivityView : UserControl
    {
        public DSensorWorkflowTestActivityView()
        {
            InitializeComponent();
        }
    }
}
