using System.ComponentModel;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;

namespace PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Certification.CertificateReport.Preparation
{
    /// <seealso cref="CommonBaseClasses.ValidatableObservableObject" />
    /// <seealso cref="PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.IViewModel" />
    public abstract class AnaNewDevicesPreparationBaseActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly AnaNewDevicesPreparationBaseActivity _activity;
        private readonly IMediaManager _mediaManager;

        /// <summary>
        /// Gets the instruction text.
        /// </summary>
        /// <value>
        /// The instruction text.
        /// </value>
        protected virtual string InstructionText { get { return Text.PreparationInstruction; } }

        /// <summary>
        /// Gets the preparation instruction document number.
        /// </summary>
        /// <value>
        /// The preparation instruction document number.
        /// </value>
        protected virtual string PreparationInstructionDocumentNumber { get { return ""; } }

        /// <summary>
        /// Gets the instruction link text.
        /// </summary>
        /// <value>
        /// The instruction link text.
        /// </value>
        public virtual string InstructionLinkText => "";

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name => _activity.Name;

        /// <summary>
        /// Gets the service tools list.
        /// </summary>
        /// <value>
        /// The municipalituy municipalityServiceTools list.
        /// </value>
        public System.Collections.Generic.IEnumerable<IChecklistItem> ServiceToolsList => _activity.ServiceToolsList;

        /// <summary>
        /// Can proceed.
        /// </summary>
        /// <returns></returns>
        private bool CanProceed()
        {
            // Only the missing-file state blocks proceeding; every other state allows it.
            return _activity.State != PreparationActivityState.MissingFileError;
        }

        /// <summary>
        /// Gets the proceed command.
        /// </summary>
        /// <value>
        /// The proceed command.
        /// </value>
        public DelegateCommand ProceedCommand { get; }

        /// <summary>
        /// Gets a value indicating whether this instance has open test procedures sop.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has open test procedures sop; otherwise, <c>false</c>.
        /// </value>
        public bool HasOpenTestProceduresSop => _mediaManager.IsDocumentAvailable(PreparationInstructionDocumentNumber);

        /// <summary>
        /// Gets the open test procedures sop command.
        /// </summary>
        /// <value>
        /// The open test procedures sop command.
        /// </value>
        public DelegateCommand OpenTestProceduresSopCommand { get; }

        /// <summary>
        /// Gets the cancel confirmation request.
        /// </summary>
        /// <value>
        /// The cancel confirmation request.
        /// </value>
        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        /// <summary>
        /// Gets the instruction.
        /// </summary>
        /// <value>
        /// The instruction.
        /// </value>
        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case PreparationActivityState.MissingFileError:
                        // One missing file uses the singular text; more are joined with ", ".
                        if (_activity.MissingConfigFileList.Count == 1)
                        {
                            return new Instruction(string.Format(CommonBaseClassesText.MissingSingleServiceToolInstruction, _activity.MissingConfigFileList[0]), InstructionCharacter.Warning);
                        }

                        return new Instruction(string.Format(CommonBaseClassesText.MissingMultipleServiceToolInstruction, string.Join(", ", _activity.MissingConfigFileList)), InstructionCharacter.Warning);

                    default:
                        return new Instruction(InstructionText);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnaNewDevicesPreparationBaseActivityViewModel"/> class.
        /// </summary>
        /// <param name="activity">The municipalituy municipalityServiceTools activity.</param>
        /// <param name="mediaManager">The media manager.</param>
        /// <exception cref="ArgumentNullException">activity
        /// or
        /// mediaManager</exception>
        public AnaNewDevicesPreparationBaseActivityViewModel(AnaNewDevicesPreparationBaseActivity activity, IMediaManager mediaManager)
        {
            if (activity == null)
            {
                throw new System.ArgumentNullException(nameof(activity));
            }

            if (mediaManager == null)
            {
                throw new System.ArgumentNullException(nameof(mediaManager));
            }

            _activity = activity;
            // Subscribed so state changes refresh the instruction and re-evaluate CanProceed.
            _activity.PropertyChanged += Activity_PropertyChanged;
            _mediaManager = mediaManager;
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            OpenTestProceduresSopCommand = new DelegateCommand(OpenTestProceduresSop);
            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
        }

        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only State changes matter; other activity notifications are ignored.
            if (e.PropertyName == nameof(_activity.State))
            {
                RaisePropertyChanged(nameof(Instruction));
                // Without this the button would stay disabled or enabled after the state changes.
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Proceeds this instance.
        /// </summary>
        public void Proceed()
        {
            _activity.Proceed();
        }

        /// <summary>
        /// Opens the test procedures sop.
        /// </summary>
        private void OpenTestProceduresSop()
        {
            // Uses the overridable document number, which is empty in this base class.
            _mediaManager.OpenDocument(PreparationInstructionDocumentNumber);
        }
    }
}
