/*
 * Preparation step of the maintenance run: all behaviour comes from the shared preparation base,
 * which receives the maintenance preparation list, the preparation file list and the record
 * service unchanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.Preparation;
using PRIRONOR.Calralio.Record;
using PRIRONOR.Calralio.Workflow;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Maintenance.MaintenanceReport.Preparation
{
    public class PreparationActivity: AnaNewDevicesPreparationBaseActivity
    {
        public PreparationActivity(IMaintenancePreparationList preparationList, IPreparationFileList preparationFileList, IRecordService recordService)
            : base(preparationList, preparationFileList, recordService) { }
    }
}
