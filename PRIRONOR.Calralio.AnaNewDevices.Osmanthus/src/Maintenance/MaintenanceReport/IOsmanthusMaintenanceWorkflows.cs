using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    /// <summary>
    /// The instrument status tests before the maintenance.
    /// </summary>
    public interface IOsmanthusMaintenanceAsFoundTestWorkflow : ICertificateAsFoundTestBaseWorkflow
    {
    }

    /// <summary>
    /// The export of the instrument's history.
    /// </summary>
    public interface IOsmanthusMaintenanceHistoryExportWorkflow : ICertificateAsFoundTestBaseWorkflow
    {
    }

    /// <summary>
    /// The visual checks of the instrument.
    /// </summary>
    public interface IOsmanthusMaintenanceVisualChecksWorkflow : ICertificateAsFoundTestBaseWorkflow
    {
    }

    /// <summary>
    /// The cleaning of the instrument.
    /// </summary>
    public interface IOsmanthusMaintenanceCleaningWorkflow : ICertificateAsFoundTestBaseWorkflow
    {
    }

    /// <summary>
    /// The adjustments and repairs.
    /// </summary>
    public interface IOsmanthusMaintenanceAdjustmentAndRepairWorkflow : ICertificateAsFoundTestBaseWorkflow
    {
    }
}
