/*
 * Supplies this device's as-found test workflow. All behavior comes from the base as-found
 * workflow. The device-specific chapter factory is passed through to the base, and only the
 * display name is replaced with a localized title.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport
{
  public class SevenDirectCertificateAsFoundTestWorkflow : AnaNewDevicesCertificateAsFoundTestWorkflow, ISevenDirectCertificateAsFoundTestWorkflow
  {
    public override string Name
    {
      get
      {
        return AnaSevenText.AsFoundTestWorkflowTitle;
      }
    }
    public SevenDirectCertificateAsFoundTestWorkflow(ISevenDirectCertificateTestChapterFactory testChapterFactory) : base(testChapterFactory)
    {
      // NOOP
    }
  }
}
