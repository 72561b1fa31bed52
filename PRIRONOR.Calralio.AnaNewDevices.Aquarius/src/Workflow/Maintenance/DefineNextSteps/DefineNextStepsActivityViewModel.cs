/*
 * View model for the standard next-steps activity, relying fully on the base view model.
 */
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.DefineNextSteps
{
    public class DefineNextStepsActivityViewModel : DefineNextStepsBaseActivityViewModel
    {
        public DefineNextStepsActivityViewModel(DefineNextStepsActivity activity) : base(activity)
        {
        }
    }
}
