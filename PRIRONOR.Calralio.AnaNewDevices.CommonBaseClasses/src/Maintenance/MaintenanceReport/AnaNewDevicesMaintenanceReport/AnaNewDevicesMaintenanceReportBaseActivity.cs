/*
 * Gives the maintenance report an activity base type that hands its executable, core, DSM, ARM and
 * device communication services unchanged to the certificate report activity base, and adds no
 * behaviour of its own.
 */
namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Maintenance.MaintenanceReport.AnaNewDevicesMaintenanceReport
{
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport;
    using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
    using PRIRONOR.Calralio.DSM;
    using PRIRONOR.Calralio.DSM.Arm.V1;
    using PRIRONOR.Calralio.WorkflowBase.Report;

    public abstract class AnaNewDevicesMaintenanceReportBaseActivity : AnaNewDevicesCertificateReportBaseActivity
    {
        /// <summary>
        /// The maintenance executable is passed on as the report executable that the base type
        /// takes.
        /// </summary>
        public AnaNewDevicesMaintenanceReportBaseActivity(
            ReportBaseExecutable maintenanceExecutable,
            ICore core,
            IDsmService dsmService,
            IArmService armService,
            IDeviceCommunication deviceCommunication)
            : base(
            maintenanceExecutable,
            core,
            dsmService,
            armService,
            deviceCommunication)
        {
        }
    }
}
