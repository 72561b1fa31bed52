/*
 * Code-behind for the DSens cleaning view; it only loads the XAML layout through
 * InitializeComponent and adds no behaviour.
 */
using System.Windows.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.DSens
{
    /// <summary>
    /// Interaction logic for DSensWorkflowCleaningActivityView.xaml
    /// </summary>
    public partial class DSensWorkflowCleaningActivityView : UserControl
    {
        public DSensWorkflowCleaningActivityView()
        {
            InitializeComponent();
        }
    }
}
