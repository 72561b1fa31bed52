/*
 * Exposes a certificate report's workflow control type and its as-found executor results, keyed by
 * object.
 */
using System.Collections.Generic;

namespace PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport
{
    public interface ICertificateReport
    {
        TypeOfWorkflowControl GetWorkflowControl();
        Dictionary<object, ExecutorResult> GetAsFoundResults();
    }
}
