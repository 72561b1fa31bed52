/*
 * View model for the functional test report activity. It adds nothing to the shared
 * certificate-report view model beyond its typed constructor.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.FunctionalTest.FunctionalTestReport
{
    public class FunctionalTestReportActivityViewModel : AnaNewDevicesCertificateReportBaseActivityViewModel
    {
        public FunctionalTestReportActivityViewModel(FunctionalTestReportActivity activity) : base(activity)
        {
        }
    }
}
