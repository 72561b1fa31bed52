/*
 * Builds workflow chapters for functional tests: service data, report creation, and a test chapter
 * built asynchronously from the defined modules. Report creation has two overloads, one of which
 * takes finished results keyed by object.
 */
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow.FunctionalTest
{
    public interface IFunctionalTestsBaseTestChapterFactory : IAquariusBaseTestChapterFactory, ICertificateTestChapterFactory, IWorkflowTestChapterBaseFactory, IUniqueExtension
    {
        Chapter CreateServiceDataChapter();
        Chapter CreateCreateReportChapter();
        Chapter CreateCreateReportChapter(Dictionary<object, ExecutorResult> finishedResults);
        Task<Chapter> CreateTestChapterFromDefinedModules(CancellationToken cancellationToken);
    }
}
