/*
 * View model for the special next-steps activity, relying fully on the base view model.
 */
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.DefineNextSteps
{
    public class SpecialDefineNextStepsActivityViewModel : DefineNextStepsBaseActivityViewModel
    {
        public SpecialDefineNextStepsActivityViewModel(SpecialDefineNextStepsActivity activity) : base(activity)
        {
        }
    }
}
