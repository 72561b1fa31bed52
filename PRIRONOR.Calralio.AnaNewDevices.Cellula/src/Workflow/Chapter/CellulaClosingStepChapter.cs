using PRIRONOR.Calralio.WorkflowBase.StdWfActivities.ClosingSteps;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro;
using PRIRONOR.Calralio.WorkflowBase.WorkflowPro.StdChapter;

namespace PRIRONOR.Calralio.AnaNewDevices.Cellula.Workflow.Chapter
{
    /// <summary>
    /// The closing steps of a Cellula workflow, the last chapter after the report: the standard
    /// closing steps checklist.
    /// </summary>
    public class CellulaClosingStepChapter : SingleActivityChapter
    {
        public CellulaClosingStepChapter(string chapterName, IActivityFactory factory, IWorkflowBaseProHandle workflowhandle, string ActivityTitle)
            : base(chapterName, factory, workflowhandle, typeof(ClosingStepsActivity), ActivityTitle)
        {
        }
    }
}
