/*
 * Presents AuthenticationActivity to the UI and drives it with one Proceed command. The first
 * press generates the response code and the second finishes the activity. RequestCode is
 * registered against the activity's property of the same name, and validation errors on it decide
 * whether Proceed is enabled. Any activity property change re-raises every state-dependent
 * property the view binds to.
 */
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;
using System;
using System.ComponentModel;

namespace PRIRONOR.Calralio.Checkweigher.Authentication
{
    public class AuthenticationActivityViewModel:ValidatableObservableObject, IViewModel
    {
        public string SerialNumber => _activity.SerialNumber;

        public string RequestCode
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string ResponseCode => _activity.ResponseCode;

        public AuthenticationActivityViewModel(AuthenticationActivity activity)
        {
            _activity = activity;
            RegisterProperty<string>(_activity, nameof(AuthenticationActivity.RequestCode));
            // The initial empty code is validated at once, so Proceed stays disabled until a code
            // is entered.
            Validate(nameof(AuthenticationActivity.RequestCode));

            ProceedCommand = new DelegateCommand(Proceed, CanProceed);

            _activity.PropertyChanged += _activity_PropertyChanged;
            // Error changes must refresh CanExecute; otherwise the Proceed button would not follow
            // validation.
            ErrorsChanged += PasswordResetActivityViewModel_ErrorsChanged;
        }

        public DelegateCommand ProceedCommand { get; }

        public Instruction Instruction
        {
            get
            {
                // Instruction, ProceedLabel, ResponseCodeAvailable and CanEdit all derive from the
                // activity's State. States outside the enum throw.
                switch (_activity.State)
                {
                    case AuthenticationState.EnterRequestCode:
                        return new Instruction(Checkweigher.Properties.CheckweigherText.AuthenticationCodeInstruction);
                    case AuthenticationState.ReadyToFinish:
                    case AuthenticationState.Finished:
                        return new Instruction(Checkweigher.Properties.CheckweigherText
                            .AuthenticationCodeResultInstruction);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public string ProceedLabel
        {
            // Shows Finish only in ReadyToFinish. EnterRequestCode and Finished both show Next.
            get => _activity.State == AuthenticationState.ReadyToFinish
                ? Text.Finish
                : Text.Next;
        }

        public bool ResponseCodeAvailable => _activity.State == AuthenticationState.ReadyToFinish;

        public bool CanEdit => _activity.State == AuthenticationState.EnterRequestCode;

        public string Name => _activity.Name;

        private void PasswordResetActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Reacts to every activity property change, whichever property it is. A single State
        /// change therefore refreshes all derived properties.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(AuthenticationActivity.RequestCode));
            RaisePropertyChanged(nameof(AuthenticationActivity.ResponseCode));
            RaisePropertyChanged(nameof(ResponseCodeAvailable));
            RaisePropertyChanged(nameof(CanEdit));
            RaisePropertyChanged(nameof(ProceedLabel));
            RaisePropertyChanged(nameof(Instruction));
        }

        private void Proceed()
        {
            // Finished is not handled here and falls into the throwing default.
            switch (_activity.State)
            {
                case AuthenticationState.EnterRequestCode:
                    _activity.GenerateResponseCode();
                    break;
                case AuthenticationState.ReadyToFinish:
                    _activity.Finish();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private bool CanProceed()
        {
            // The initial empty code carries an error, so this is false before a valid code is
            // entered.
            return !HasErrors;
        }

        private readonly AuthenticationActivity _activity;
    }
}
