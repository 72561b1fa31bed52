/*
 * View model for the functional test report activity; it adds nothing of its own and passes the
 * activity to the certificate report base view model.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.SingleModule.FunctionalTest.Report.FunctionalTestReport
{
    public class FunctionalTestReportActivityViewModel : AnaNewDevicesCertificateReportBaseActivityViewModel
    {
        public FunctionalTestReportActivityViewModel(FunctionalTestReportActivity activity)
            : base(activity)
        {
        }
    }
}
