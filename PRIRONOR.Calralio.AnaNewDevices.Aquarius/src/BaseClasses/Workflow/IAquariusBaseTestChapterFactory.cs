using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow
{
    public interface IAquariusBaseTestChapterFactory : ICertificateTestChapterFactory
    {
        /// <summary>
        /// The chapter of a factory that builds one kind of chapter only.
        /// </summary>
        Chapter CreateTestChapter();
    }
}
