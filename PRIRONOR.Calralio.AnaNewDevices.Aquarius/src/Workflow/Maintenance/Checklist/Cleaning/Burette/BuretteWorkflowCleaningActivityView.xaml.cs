/*
 * Code-behind that builds the burette cleaning view's XAML-defined controls when it is
 * constructed.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.ModuleChecklist;


namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Checklist.Cleaning.Burette
{
    public partial class BuretteWorkflowCleaningActivityView
    {
        public BuretteWorkflowCleaningActivityView()
        {
            InitializeComponent();
        }
    }
}
