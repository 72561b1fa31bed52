namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.Maintenance.MaintenanceReport
{
    /// <summary>
    /// States of the as-left test flow, from the initial tests through adjusting and retesting.
    /// </summary>
    public enum AsLeftTestState
    {
        InitialTesting,

        ContinueOrSuspend, // after finishing initial tests
        RepairOption, // if testpoint changes: Repair, go to certificate workflow
        AdjustmentOption, // if changes during the adjustments -> test again or leave; create certificate report

        Adjusting, // continue till adjustments are done
        Retesting, // when repairs are done -> test again
    }
}
