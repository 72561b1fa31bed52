/*
 * Names the stages of the maintenance workflow as plain enum values, numbered from zero in
 * declaration order, so Initialize is 0 and Finished is 16.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport.OsmanthusMaintenanceReport
{
    /// <summary>
    /// Enum OsmanthusMaintenanceWorkflowState
    /// </summary>
    public enum OsmanthusMaintenanceWorkflowState
    {
        /// <summary>
        /// Being 0, Initialize is also the value of an unassigned field of this type.
        /// </summary>
        Initialize,
        Preparation,
        AsFoundTest,
        ContinueOrSuspendAfterAsFoundTests,
        HistoryExport,
        ContinueOrSuspendAfterHistoryExport,
        VisualChecks,
        Cleaning,
        ContinueOrSuspendAfterCleaning,
        FunctionalTests,
        ContinueOrSuspendAfterFunctionalTests,
        AdjustmentsAndContinueOrSuspend,
        AsLeftTest,
        AsLeftTestStarted,
        ServiceDate,
        CreateReport,
        Finished
    }
}
