/*
 * Adjusts the certificate creation view model for these devices: reference weights are hidden,
 * instruction and frequency texts are fixed, editing is blocked after a checksum error, and the
 * proceed button reads Finish once the record is created. It listens to the activity's
 * PropertyChanged so a State change re-raises CanEdit for the view.
 */
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.CustomerReportFunctions;
using PRIRONOR.Calralio.CustomerReportFunctions.Interfaces;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using PRIRONOR.Calralio.WorkflowBase.CreateRecord;
using PRIRONOR.Calralio.WorkflowBase.Report.CreateCertificate;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.CreateCertificate
{
    public abstract class AnaNewDevicesCreateCertificateBaseActivityViewModel : CreateCertificateBaseActivityViewModel
    {
        private readonly AnaNewDevicesCreateCertificateBaseActivity _activity;

        public override bool ShowReferenceWeights
        {
            get { return false; }
        }

        protected override string WaitForCreationInstructionText
        {
            get { return CommonBaseClassesText.ClickNextToCreateTheReport; }
        }

        public override string SelectFrequencyText
        {
            get { return CommonBaseClassesText.SelectFrequency; }
        }

        public override bool CanEdit
        {
            // A checksum error overrides the base rule; without one the base result stands.
            get { return !_activity.HasChecksumError && base.CanEdit; }
        }

        public override Instruction Instruction
        {
            get
            {
                // The checksum warning replaces the base instruction in every state while the
                // error flag is set.
                if (_activity.HasChecksumError)
                {
                    return new Instruction(CommonBaseClassesText.ActivityChecksumError, InstructionCharacter.Warning);
                }
                else
                {
                    return base.Instruction;
                }
            }
        }
        #region Command handling 

        protected override bool CanProceed()
        {
            // In Created state proceeding is allowed whatever the base check says, matching the
            // Finish label below.
            if (_activity.State == CreateRecordState.Created)
            {
                return true;
            }
            return base.CanProceed();
        }


        public override string ProceedLabel
        {
            get
            {
                if (_activity.State == CreateRecordState.Created)
                {
                    return Text.Finish;
                }
                return base.ProceedLabel;
            }
        }
        #endregion 
        public AnaNewDevicesCreateCertificateBaseActivityViewModel(AnaNewDevicesCreateCertificateBaseActivity activity)
            : base(activity)
        {
            _activity = activity;
            // Subscribed in the constructor so CanEdit is refreshed from the first state change
            // on.
            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        private void Activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a State change re-raises CanEdit; other property names are ignored.
            if (e.PropertyName == nameof(CreateCertificateBaseActivity.State))
            {
                RaisePropertyChanged(nameof(CanEdit));
            }
        }
    }
}
