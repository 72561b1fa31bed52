/*
 * Aquarius next-steps list, with every item coming from the base list.
 */
using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.DefineNextSteps
{
    public class DefineNextStepsList : DefineNextStepsBaseList
    {
        public DefineNextStepsList()
        {
        }
    }
}
