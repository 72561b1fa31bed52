/*
 * As-left test workflow contract: InitializeAsync takes finished executor results and a suspended
 * flag, and ContinueWorkflow moves the workflow on. State exposes the current AsLeftTestState, and
 * ContinueOrSuspendCompleted signals when that choice completes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Workflow;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    public interface IOsmanthusMaintenanceAsLeftTestWorkflow : ICertificateAsFoundTestBaseWorkflow, IWorkflowWithInactiveChapters
    {
        event EventHandler<ContinueOrSuspendCompletedEventArgs> ContinueOrSuspendCompleted;

        void ContinueWorkflow();
        Task InitializeAsync(Dictionary<object, ExecutorResult> finishedResults, bool isSuspended);

        AsLeftTestState State { get; }
    }
}
