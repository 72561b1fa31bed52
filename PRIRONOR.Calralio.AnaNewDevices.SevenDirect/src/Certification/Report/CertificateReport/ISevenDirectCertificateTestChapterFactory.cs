using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport
{
    /// <summary>
    /// This interface defines the basic certificate workflow test report chapter functions for the 7Direct. 
    /// </summary>
    public interface ISevenDirectCertificateTestChapterFactory : ICertificateTestChapterFactory, IWorkflowTestChapterBaseFactory
    {
        /// <summary>
        /// This method creates the worksop test report chapter.
        /// </summary>
        /// <returns>Return the result of the test report chapter.</returns>
        Chapter CreateServiceDateChapter();
    }
}
