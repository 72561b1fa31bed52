/*
 * Empty implementation of IMaintenancePreparationList with only a parameterless constructor and no
 * members of its own, for code that needs such an instance.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.Preparation;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Device.Dual
{
    public class MaintenancePreparationList : IMaintenancePreparationList
    {
        public MaintenancePreparationList() 
        {
        }
    }
}
