/*
 * Functional tests workflow contract that adds one method to set up the lamp usage reset chapter;
 * the finished executor results are optional and default to null.
 */
using System.Collections.Generic;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport; // ICertificateAsFoundTestBaseWorkflow

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    public interface IOsmanthusMaintenanceFunctionalTestsWorkflow : ICertificateAsFoundTestBaseWorkflow
    {
        void InitializeResetLampUsageChapter(Dictionary<object, ExecutorResult> finishedResults = null);
    }
}
