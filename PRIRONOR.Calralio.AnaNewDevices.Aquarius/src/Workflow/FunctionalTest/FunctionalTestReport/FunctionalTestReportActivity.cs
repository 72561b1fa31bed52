/*
 * Certificate-report activity for the functional test. It forwards its executable and services to
 * the shared base and supplies two values: the user-rights node, and the property address read for
 * the main device serial number.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.DeviceCommunication;
using PRIRONOR.Calralio.DSM;
using PRIRONOR.Calralio.DSM.Arm.V1;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.FunctionalTestReport
{
    public class FunctionalTestReportActivity : AnaNewDevicesCertificateReportBaseActivity
    {
        /// <summary>
        /// Fixed path that the base receives as the user-rights node for this report.
        /// </summary>
        protected override string UserRightsNode => @"DRM/ApplicationSettings/Application/View1/ServiceDocument114";
        protected override string SerialNumberPropertyAddress => AquariusConstants.MainDeviceSerialNumberPropertyAddress;

        public FunctionalTestReportActivity(FunctionalTestReportExecutable executable, ICore core, IDsmService dsmService, IArmService armService,
            IDeviceCommunication deviceCommunication)
            : base(executable, core, dsmService, armService, deviceCommunication)
        {
        }
    }
}
