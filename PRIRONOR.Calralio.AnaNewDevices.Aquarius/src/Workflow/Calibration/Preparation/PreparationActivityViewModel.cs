/*
 * View model for the calibration preparation step. It gives the shared preparation base view model
 * the instruction text, the link text for the work instruction and a document key, and the base
 * also receives a media manager.
 */
using PRIRONOR.Calralio.AnaNewDevices.Aquarius.Properties;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;

namespace PRIRONOR.Calralio.AnaNewDevices.Aquarius.Workflow.Calibration.Preparation {
    public class PreparationActivityViewModel : AnaNewDevicesPreparationBaseActivityViewModel {
        protected override string InstructionText { get { return AquariusText.CalibrationPreparationInstruction; } }
        /// <summary>
        /// The key is a fixed string rather than localized text, so it stays the same in every UI
        /// language.
        /// </summary>
        protected override string PreparationInstructionDocumentNumber { get { return "CalibrationPreparationInstruction"; } }
        public override string InstructionLinkText { get { return AquariusText.CalibrationWorkInstruction; } }

        public PreparationActivityViewModel(PreparationActivity activity, IMediaManager mediaManager) : base(activity, mediaManager) {
        }
    }
}
