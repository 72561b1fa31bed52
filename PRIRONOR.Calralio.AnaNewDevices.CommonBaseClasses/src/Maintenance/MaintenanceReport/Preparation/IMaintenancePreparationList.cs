using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.Preparation
{
    /// <summary>
    /// The preparation checklist of a maintenance.
    /// </summary>
    public interface IMaintenancePreparationList : IPreparationList
    {
    }
}
