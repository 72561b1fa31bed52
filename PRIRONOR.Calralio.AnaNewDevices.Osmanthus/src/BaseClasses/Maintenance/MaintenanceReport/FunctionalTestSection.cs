/*
 * Two section kinds; NoHeader is zero and therefore the default value.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.Osmanthus.BaseClasses.Maintenance.MaintenanceReport
{
    public enum FunctionalTestSection
    {
        NoHeader,
        FunctionalTests
    }
}
