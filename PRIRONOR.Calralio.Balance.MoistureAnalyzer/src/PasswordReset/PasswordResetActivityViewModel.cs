/*
 * Drives a password-reset activity from the view: one command finishes the activity, and a second
 * asks for confirmation before resetting the selected password. Every displayed value is derived
 * from the activity's state and its settings object. The activity's change events for State and
 * Settings are turned into refreshed bindings and re-evaluated commands. Resetting is enabled only
 * in the Ready state with the administrator password selected. After a confirmed reset,
 * ResetToModelValues runs.
 */
using System;
using System.ComponentModel;
using Prism.Commands;
using Prism.Interactivity.InteractionRequest;
using PRIRONOR.Calralio.Balance.Properties;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;

namespace PRIRONOR.Calralio.Balance.MoistureAnalyzer.PasswordReset
{
    public class PasswordResetActivityViewModel : ValidatableObservableObject, IViewModel
    {
        #region Constructors

        public PasswordResetActivityViewModel(PasswordResetActivity activity)
        {
            // The activity handler calls RaiseCanExecuteChanged on both commands, so both are
            // built before that handler is attached.
            ProceedCommand = new DelegateCommand(Proceed, CanProceed);
            ResetButtonCommand = new DelegateCommand(this.ResetPasswordCommand, this.CanResetPasswords);
            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;
            // Registers Settings.IsAdminSelected with the base class; the IsAdminSelected property
            // below reads and writes through GetProperty and SetProperty.
            RegisterProperty<bool>(Settings, nameof(PasswordResetSettings.IsAdminSelected));
            ResetConfirmationRequest = new InteractionRequest<IConfirmation>();
        }

        #endregion Constructors

        #region Events

        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // State affects Instruction, panel visibility, selection, CanReset and both commands,
            // so all of them are refreshed together.
            if (e.PropertyName == nameof(_activity.State))
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ResetScreenVisible));

                RaisePropertyChanged(nameof(CanSelectPasswords));
                
                ProceedCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged(nameof(CanReset));
                ResetButtonCommand.RaiseCanExecuteChanged();
            }

            // When the activity reports that Settings changed, CanReset and the status text may
            // differ, so these and the reset command are refreshed.
            if (e.PropertyName == nameof(Settings))
            {
                RaisePropertyChanged(nameof(CanReset));
                RaisePropertyChanged(nameof(ResetAdminStatusString));
                ResetButtonCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion Events

        #region Fields

        private readonly PasswordResetActivity _activity;

        #endregion Fields

        #region Properties

        public string Name => _activity.Name;

        #endregion Properties

        #region Commands

        public DelegateCommand ProceedCommand { get; }

        #endregion Commands

        protected PasswordResetSettings Settings => _activity.Settings;

        public bool IsAdminSelected
        {
            get => GetProperty<bool>();
            set => SetProperty(value);
        }

        /// <summary>
        /// Shows the cleared message when ResetAdminStatus is true and Text.NAbig otherwise; both
        /// strings pass through LocalizationManager.Translate.
        /// </summary>
        public string ResetAdminStatusString => Settings.ResetAdminStatus ? LocalizationManager.Translate(Text.PasswordProtectionIsCleared) : LocalizationManager.Translate(Text.NAbig);
        /// <summary>
        /// Example: with the administrator selected but the state at Resetting, this gives false,
        /// so the reset button is disabled while a reset runs.
        /// </summary>
        public bool CanReset => Settings.IsAdminSelected == true && _activity.State == PasswordResetState.Ready;
        /// <summary>
        /// Selection stays open in every state except ReadyToFinish and Finished.
        /// </summary>
        public bool CanSelectPasswords => _activity.State != PasswordResetState.ReadyToFinish &&  _activity.State != PasswordResetState.Finished;
        public InteractionRequest<IConfirmation> ResetConfirmationRequest { get; }

        /// <summary>
        /// Can-execute callback for ResetButtonCommand; it only forwards CanReset.
        /// </summary>
        public bool CanResetPasswords()
        {
            return CanReset;
        }

        public Instruction Instruction
        {
            get
            {
                switch (_activity.State)
                {
                    case PasswordResetState.SwitchingMode:
                        return new Instruction(Text.SwitchingToServiceModeInstruction);
                    case PasswordResetState.AwaitingApprovedModeSwitch:
                        return new Instruction(Text.AwaitingModeSwitchInstruction);
                    case PasswordResetState.Ready:
                        return new Instruction(Text.SelectThePasswordYouWantToReset);
                    case PasswordResetState.Resetting:
                        return new Instruction(Text.PleaseWait);
                    case PasswordResetState.ReadyToFinish:
                        // A cancelled password takes precedence over success, and if neither
                        // applies, ReadyToFinish shows no instruction.
                        if (_activity.Result == ExecutorResult.PasswordCancelled)
                        { return new Instruction(Text.MakeSureTheInstrumentIsReady, InstructionCharacter.Question); }
                        // only show success if we reset the admin password
                        if (Settings.ResetAdminStatus)
                            return new Instruction(Text.PasswordSuccessfullyResetClickFinish, InstructionCharacter.Checkmark);
                        return null;
                    case PasswordResetState.Initial:
                    case PasswordResetState.Finished:
                        return null;
                    case PasswordResetState.Error:
                        return new Instruction(Text.MakeSureTheInstrumentIsReady, InstructionCharacter.Question);
                    // Any other state throws, so a new PasswordResetState value needs a case here.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        /// <summary>
        /// Hidden during Initial, SwitchingMode and AwaitingApprovedModeSwitch, and shown in every
        /// other state.
        /// </summary>
        public bool ResetScreenVisible => _activity.State != PasswordResetState.Initial && _activity.State != PasswordResetState.SwitchingMode && 
                                          _activity.State != PasswordResetState.AwaitingApprovedModeSwitch;

        public DelegateCommand ResetButtonCommand { get; }
        #region Private Methods
        private void Proceed()
        {
            try
            {
                _activity.Finish();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Enabled in Ready as well as ReadyToFinish, so Proceed can call Finish even when no reset
        /// has run.
        /// </summary>
        private bool CanProceed()
        {
            return _activity.State == PasswordResetState.Ready || _activity.State == PasswordResetState.ReadyToFinish;
        }

        #endregion
        /// <summary>
        /// The reset runs only when the user accepts the confirmation, and cancelling leaves the
        /// activity untouched; ResetToModelValues runs only after the awaited reset completes.
        /// </summary>
        public void ResetPasswordCommand()
        {
            ResetConfirmationRequest.Raise(new Confirmation(Confirmation.ConfirmationMode.Default)
            {
                Title = Text.ResetPassword_s,
                Content = Text.AreYouSureResetPasswords,
                AcceptLabel = Text.Reset,
                CancelLabel = Text.Cancel,
            },
                                           async r =>
                                           {
                                               if (r.Confirmed)
                                               {
                                                   await _activity.ResetPassword();
                                                   ResetToModelValues();
                                               } 
                                           });
        }
    }
}
