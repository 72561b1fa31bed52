using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport
{
    /// <summary>
    /// This interface defines the basic maintenance workflow test report chapter functions. 
    /// </summary>
    public interface ISevenDirectMaintenanceTestChapterFactory : IWorkflowTestChapterBaseFactory
    {
        /// <summary>
        /// This method creates the worksop test report chapter.
        /// </summary>
        /// <returns>Return the result of the test report chapter.</returns>
        Chapter CreateServiceDateChapter();
    }
}
