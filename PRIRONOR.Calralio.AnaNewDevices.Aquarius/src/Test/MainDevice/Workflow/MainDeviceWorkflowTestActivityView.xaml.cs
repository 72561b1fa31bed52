/*
 * Code-behind for the main-device workflow test view, whose constructor only calls
 * InitializeComponent to load the XAML layout.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Test.MainDevice.Workflow
{
    /// <summary>
    /// Interaktionslogik für MainDeviceWorkflowTestActivityView.xaml
    /// </summary>
    public partial class MainDeviceWorkflowTestActivityView : UserControl
    {
        public MainDeviceWorkflowTestActivityView()
        {
            InitializeComponent();
        }
    }
}
