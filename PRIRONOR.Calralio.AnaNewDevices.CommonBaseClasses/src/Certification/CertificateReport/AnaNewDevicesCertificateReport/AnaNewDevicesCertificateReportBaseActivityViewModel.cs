/*
 * Chooses the instruction shown for a certificate report activity: a checksum warning or a
 * completion note once the activity can finish, otherwise whatever the base view model returns.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.Report.CertificateReport;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.AnaNewDevicesCertificateReport
{
    /// <summary>
    ///     Base view model for AnaNewDevicesCertificateReportBaseActivity activities
    /// </summary>
    public abstract class AnaNewDevicesCertificateReportBaseActivityViewModel : CertificateReportBaseActivityViewModel
    {
        private readonly CertificateReportBaseActivity _activity;

        public override Instruction Instruction
        {
            get
            {
                // Checked first, so a checksum error that still lets the report finish shows a
                // warning instead of a success message.
                if (_activity.HasChecksumError && _activity.CanFinish)
                {
                    return new Instruction(CommonBaseClassesText.WorkflowChecksumError, InstructionCharacter.Warning);
                }
                // The success note needs every blocking flag clear and CanFinish set; for example,
                // CanFinish true with IsSuspended true falls through to the base instruction.
                if (!_activity.DeviceNotInDsm && !_activity.HasNoUserRights && !_activity.IsSuspended
                    && !_activity.HasChecksumError && _activity.CanFinish)
                {
                    return new Instruction(CommonBaseClassesText.CertificationWorkflowComplete, InstructionCharacter.Info);
                }
                return base.Instruction;
            }
        }

        public AnaNewDevicesCertificateReportBaseActivityViewModel(AnaNewDevicesCertificateReportBaseActivity activity) : base(activity)
        {
            _activity = activity;
        }
    }
}
