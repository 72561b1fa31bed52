/*
 * Extends the shared report view model so the step shows an error instruction when the
 * data-service endpoint could not be reached during initialization. Otherwise the shared
 * instruction is used unchanged.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport;
using PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Properties;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.AnaNewDevices.SevenDirect.Activities.Certification.Report.CertificateReport.SevenDirectCertificateReport
{
  public class SevenDirectCertificateReportActivityViewModel : AnaNewDevicesCertificateReportBaseActivityViewModel
  {
    private readonly SevenDirectCertificateReportActivity _activity;

    public override Instruction Instruction
    {
      get
      {        
        // Checked on every get, so the result follows the activity's current flag.
        if (_activity.IsDsmNotRunning)
        {
          return new Instruction(AnaSevenText.NoDsmResponseInstruction, InstructionCharacter.Error);
        }
        return base.Instruction;
      }
    }

    public SevenDirectCertificateReportActivityViewModel(SevenDirectCertificateReportActivity activity) : base(activity)
    {
      _activity = activity;
    }
  }
}
