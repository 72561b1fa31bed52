/*
 * Extends the workflow contract with an asynchronous initialization that receives the results of
 * already finished executors, keyed by object.
 */
using PRIRONOR.Calralio.Workflow;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    public interface ICertificateAsFoundTestBaseWorkflow : IWorkflow
    {
        Task InitializeAsync(Dictionary<object, ExecutorResult> finishedResults);
    }
}
