/*
 * Specialises the shared certificate-report activity for the Aquarius maintenance report. It
 * supplies a user-rights node path and the property address of the main device serial number, and
 * the constructor passes all five dependencies unchanged to the base class.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;
using PRIRONOR.Calralio.WorkflowBase.Report;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Maintenance.MaintenanceReport
{
    public class MaintenanceReportActivity : AnaNewDevicesCertificateReportBaseActivity
    {
        protected override string UserRightsNode => "DRM/ApplicationSettings/Application/View1/ServiceDocument113";

        /// <summary>
        /// Taken from AquariusConstants, so any other code using the same constant reads the same
        /// address.
        /// </summary>
        protected override string SerialNumberPropertyAddress => AquariusConstants.MainDeviceSerialNumberPropertyAddress;



        public MaintenanceReportActivity(MaintenanceReportExecutable executable, ICore core, IDsmService dsmService, IArmService armService, IDeviceCommunication deviceCommunication)
            : base(executable, core, dsmService, armService, deviceCommunication)
        {
        }
    }
}
