/*
 * Workflow with a collection of inactive chapters and a Status set by SetToActive, SetToInactive
 * and SetToFinished, one for each WorkflowStatus value.
 */
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.BaseClasses.Workflow
{
    public interface IAquariusBaseWorkflow : ICertificateAsFoundTestBaseWorkflow
    {
        ObservableCollection<PRIRONOR.Calralio.Workflow.Chapter> InactiveChapters { get; }
        WorkflowStatus Status { get; }
        void SetToActive();
        void SetToInactive();
        void SetToFinished();
    }
}
