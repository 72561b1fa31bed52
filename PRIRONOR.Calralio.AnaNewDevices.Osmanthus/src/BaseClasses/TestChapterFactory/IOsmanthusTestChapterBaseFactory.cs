/*
 * Chapter factory that combines the workflow and certificate chapter factory contracts and adds
 * one method that builds the adjustment and repair chapter.
 */
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport; // ICertificateTestChapterFactory
using PRIRONOR.Calralio.WorkflowBase.Workflow; //IWorkflowTestChapterBaseFactory
using PRIRONOR.Calralio.Workflow; // Chapter

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.TestChapterFactory
{
    public interface IOsmanthusTestChapterBaseFactory : IWorkflowTestChapterBaseFactory, ICertificateTestChapterFactory
    {
        Chapter CreateAdjustmentAndRepairChapter();
    }
}
