/*
 * View model that exposes a DrabeBexModifyDataActivity to a view. It mirrors the activity's name,
 * property name and editable string property. It offers a proceed command that runs the activity's
 * Execute and a reset command that reverts the edit. It also derives the instruction shown from
 * the activity's State. It listens for State changes on the activity and NewValue changes on the
 * string property, and re-queries command availability, so the buttons follow the workflow from
 * Editing through Loading to Finished or Error. Derived classes supply InstructionText and may
 * override the proceed rules, label and instruction.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Data;
using PRIRONOR.Calralio.AnaNewDevices.CommonBaseClasses.Properties;
using PRIRONOR.Calralio.Logging;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using BalanceText = PRIRONOR.Calralio.Balance.Properties.Text;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.BaseClasses.ModifyData
{
    public abstract class DrabeBexModifyDataActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Fields

        /// <summary>
        /// Static, so one logger instance is shared by every view model of this type.
        /// </summary>
        protected static readonly ILogger Logger = new Logger();

        private readonly DrabeBexModifyDataActivity _activity;

        #endregion Fields

        #region Properties

        protected abstract string InstructionText { get; }

        public string Name
        {
            get { return _activity.Name; }
        }

        public string PropertyName
        {
            get { return _activity.PropertyName; }
        }

        public virtual bool ShowResetButton
        {
            get { return true; }
        }

        public InteractionRequest<IConfirmation> CancelConfirmationRequest { get; }

        public InteractionRequest<IConfirmation> SettingsChangedCommentRequest { get; }

        public SingleStringBaseProperty SingleStringProperty
        {
            get { return _activity.SingleStringProperty; }
        }

        /// <summary>
        /// True only while editing; Activity_PropertyChanged announces it again on each State
        /// change.
        /// </summary>
        public virtual bool CanEdit
        {
            get { return _activity.State == ModifyDataState.Editing; }
        }

        #endregion Properties

        #region Constructors

        public DrabeBexModifyDataActivityViewModel(DrabeBexModifyDataActivity activity)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }

            _activity = activity;

            CancelConfirmationRequest = new InteractionRequest<IConfirmation>();
            SettingsChangedCommentRequest = new InteractionRequest<IConfirmation>();

            // The async lambda means the command returns to the view before Execute has finished;
            // CanProceed gates it.
            ProceedCommand = new DelegateCommand(async () => await Proceed(), CanProceed);

            ResetCommand = new DelegateCommand(Reset, CanReset);

            // Only the property object present at construction is subscribed, so NewValue edits on
            // a property the activity assigns later do not refresh ProceedCommand.
            if (SingleStringProperty != null)
            {
                SingleStringProperty.PropertyChanged += SingleStringProperty_PropertyChanged;
            }

            _activity.PropertyChanged += Activity_PropertyChanged;
        }

        #endregion Constructors

        #region Methods

        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other activity notifications are ignored; only State affects command availability,
            // Instruction and CanEdit.
            if (e.PropertyName != nameof(_activity.State))
            {
                return;
            }

            ProceedCommand.RaiseCanExecuteChanged();
            ResetCommand.RaiseCanExecuteChanged();

            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(CanEdit));
        }

        private void SingleStringProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new value can change validation errors, so proceed availability is re-queried on
            // each edit.
            if (e.PropertyName == nameof(SingleStringProperty.NewValue))
            {
                ProceedCommand.RaiseCanExecuteChanged();
            }
        }

        private async Task Proceed()
        {
            await _activity.Execute();
        }

        public bool CanReset()
        {
            return _activity.State == ModifyDataState.Editing;
        }

        /// <summary>
        /// Allows proceeding only in Editing or Error with no validation errors. Example traces:
        /// Editing with a valid value gives true; Error gives true, and Execute then just
        /// completes; Initializing, Loading or Finished return false at the first check.
        /// </summary>
        protected virtual bool CanProceed()
        {
            if (_activity.State != ModifyDataState.Editing && _activity.State != ModifyDataState.Error)
            {
                return false;
            }

            if (HasErrors)
            {
                return false;
            }

            if (_activity.State == ModifyDataState.Loading)
            {
                return false;
            }

            return _activity.State != ModifyDataState.Finished;
        }

        /// <summary>
        /// Both paths call the activity's Reset before ResetToModelValues. Exceptions are logged
        /// rather than rethrown, so a failed reset leaves the view usable.
        /// </summary>
        private void Reset()
        {
            try
            {
                if (_activity.HasUnsavedData)
                {
                    // Confirmation is asked only when there is unsaved data. The callback runs
                    // after the user answers, and a No leaves the edit as it is.
                    CancelConfirmationRequest.Raise(
                        new Confirmation(Confirmation.ConfirmationMode.YesNo)
                        {
                            Title = Text.CancelConfirmationTitle,
                            Content = Text.CancelConfirmationMessage
                        }, confirmation =>
                        {
                            if (confirmation.Confirmed)
                            {
                                _activity.Reset();
                                ResetToModelValues();
                            }
                        });
                }
                else
                {
                    _activity.Reset();
                    ResetToModelValues();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        public DelegateCommand ProceedCommand { get; }

        public DelegateCommand ResetCommand { get; }

        /// <summary>
        /// Initializing and Editing show the derived class's text. Error and Loading show fixed
        /// texts. Finished and any other state fall to an empty instruction.
        /// </summary>
        public virtual Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case ModifyDataState.Initializing:
                    case ModifyDataState.Editing:
                        return new Instruction(InstructionText);
                    case ModifyDataState.Error:
                        return new Instruction(CommonBaseClassesText.FailedInstruction, BalanceText.InstrumentBusyInstruction, InstructionCharacter.Failed);
                    case ModifyDataState.Loading:
                        return new Instruction(BalanceText.DownloadingDataInstruction, CommonBaseClassesText.PleaseWait);
                    default:
                        return new Instruction(string.Empty);
                }
            }
        }

        /// <summary>
        /// Default proceed label is Finish unless a derived class overrides it.
        /// </summary>
        public virtual string ProceedLabel
        {
            get { return CommonBaseClassesText.Finish; }
        }

        #endregion Methods
    }
}
