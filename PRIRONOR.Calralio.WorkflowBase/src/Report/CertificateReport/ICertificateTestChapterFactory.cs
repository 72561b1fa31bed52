/*
 * Extends the test chapter base factory with one method that builds a report chapter from the
 * finished executor results, keyed by object.
 */
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Workflow;
using System.Collections.Generic;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    public interface ICertificateTestChapterFactory :
        IWorkflowTestChapterBaseFactory
    {
        /// <summary>
        /// The returned chapter is built from the same object-keyed result map that as-found
        /// workflows receive at initialization.
        /// </summary>
        Chapter CreateTestChapter(Dictionary<object, ExecutorResult> finishedResults);
    }
}
