/*
 * Report activity for the single-module functional test, built on the shared certificate report
 * base activity. It only supplies a user rights node and the address from which the main device
 * serial number is read, and forwards its executable and services to the base.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport;
using PRIRONOR.Calralio.DSM;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport
{
    public class FunctionalTestReportActivity : AnaNewDevicesCertificateReportBaseActivity
    {
        /// <summary>
        /// A fixed rights-tree path handed to the base through this override.
        /// </summary>
        protected override string UserRightsNode
        {
            get { return "DRM/ApplicationSettings/Application/View1/ServiceDocument114"; }
        }

        protected override string SerialNumberPropertyAddress
        {
            get { return AquariusConstants.MainDeviceSerialNumberPropertyAddress; }
        }

        public FunctionalTestReportActivity(FunctionalTestReportExecutable executable, ICore core, IDsmService dsmService, DSM.Arm.V1.IArmService armService, CommonBaseClasses.DeviceCommunication.IDeviceCommunication deviceCommunication)
            : base(executable, core, dsmService, armService, deviceCommunication)
        {

        }
    }
}
