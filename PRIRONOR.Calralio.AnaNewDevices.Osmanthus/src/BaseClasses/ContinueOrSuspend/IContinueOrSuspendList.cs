using PRIRONOR.Calralio.WorkflowBase.Report.DefineNextSteps;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.ContinueOrSuspend
{
    /// <summary>
    /// The options offered between the steps of a maintenance: continue, or suspend and continue
    /// later.
    /// </summary>
    public interface IContinueOrSuspendList : IDefineNextStepsList
    {
    }
}
