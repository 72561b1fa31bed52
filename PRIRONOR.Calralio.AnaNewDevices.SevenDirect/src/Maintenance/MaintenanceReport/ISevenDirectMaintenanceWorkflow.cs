using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport
{
    /// <summary>
    /// The maintenance tests of the SevenDirect maintenance report.
    /// </summary>
    public interface ISevenDirectMaintenanceWorkflow : IWorkflow
    {
    }
}
