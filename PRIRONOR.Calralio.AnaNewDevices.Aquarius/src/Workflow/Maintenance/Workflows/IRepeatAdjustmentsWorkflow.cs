/*
 * Workflow for repeating steps, able to create the adjustments, post-adjustment functional tests
 * and next-steps chapters. The adjustments chapter is the one built asynchronously.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.Workflows
{
    public interface IRepeatAdjustmentsWorkflow : IAquariusBaseWorkflow, ICertificateAsFoundTestBaseWorkflow, IUniqueExtension
    {
        Task<PRIRONOR.Calralio.Workflow.Chapter> CreateAdjustmentsChapter();

        PRIRONOR.Calralio.Workflow.Chapter CreateFunctionalTestsAfterAdjustmentsChapter();

        PRIRONOR.Calralio.Workflow.Chapter CreateSpecialDefineNextStepsChapter();

        /// <summary>
        /// Reports which repeat chapter was completed as a RepeatChapterType, a type that includes
        /// None.
        /// </summary>
        Task<RepeatChapterType> GetCompletedRepeatChapter();
    }
}
