/*
 * Exposes a LoadMinWeighActivity to a view. Editable values are registered against the activity's
 * properties, with both decimals shown as current-culture strings and parsed back through
 * FromString. Instruction, ProceedLabel and IsEditViewVisible are computed from the activity's
 * State on each read and re-announced on every activity property change. A change of State also
 * runs HandleNewState for the no-connection case. ProceedCommand forwards to the activity's
 * Proceed, and its availability is re-queried when Instruction or the validation errors change.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using PRIRONOR.Calralio.Balance.MinWeigh;
using PRIRONOR.Calralio.Localization;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.Balance.MarcoPolo.LoadMinWeigh
{
    public class LoadMinWeighActivityViewModel : ValidatableObservableObject, IViewModel
    {
        private readonly LoadMinWeighActivity _activity;
        private readonly IEventNotifier _eventNotifier;
        private readonly ICore _core;

        public string Name
        {
            get { return _activity.Name; }
        }

        public System.Collections.Generic.IList<ExpansionFactor> ExpansionFactorList
        {
            get { return _activity.ExpansionFactorList; }
        }

        public DelegateCommand ProceedCommand { get; }
        public bool IsEditViewVisible
        {
            // The editor is shown only while values may be entered.
            get { return _activity.State == LoadMinWeighState.EnterMinWeighValues; }
        }

        public Instruction Instruction
        {
            get
            {
                // Each state maps to one message; ReadyToFinish and Finished share the success
                // text, and an unlisted state throws ArgumentOutOfRangeException.
                switch (_activity.State)
                {
                    case LoadMinWeighState.HandleNoConnection:
                        return new Instruction(Calralio.Balance.Properties.Text.NoCommunication, InstructionCharacter.ExclamationMark);
                    case LoadMinWeighState.InTryToConnectState:
                    case LoadMinWeighState.ConnectionDialogCanceledState:
                        return new Instruction(Calralio.Balance.Properties.Text.NoConnectionToTheBalance, InstructionCharacter.ExclamationMark);
                    case LoadMinWeighState.InInitState:
                        return new Instruction(Calralio.Balance.Properties.Text.PleaseWait);
                    case LoadMinWeighState.HandleWrongSoftwareVersion:
                        return new Instruction(Calralio.Balance.Properties.Text.LoadMinWeighDataNotSuported, InstructionCharacter.ExclamationMark);
                    case LoadMinWeighState.EnterMinWeighValues:
                        return new Instruction(Calralio.Balance.Properties.Text.EnterMinWeghDataAndClickNext);
                    case LoadMinWeighState.ReadyToFinish:
                    case LoadMinWeighState.Finished:
                        return new Instruction(Calralio.Balance.Properties.Text.DataSuccesfullyLoaded, InstructionCharacter.CheckMark);
                    case LoadMinWeighState.LoadingData:
                        return new Instruction(Calralio.Balance.Properties.Text.DownloadingDataInstruction );
                    default:
                        throw new ArgumentOutOfRangeException();
                }

            }
        }

        public string ProceedLabel
        {
            get
            {
                // HandleNoConnection and ConnectionDialogCanceledState fall through to the Next
                // label.
                switch (_activity.State)
                {
                    case LoadMinWeighState.InTryToConnectState:
                    case LoadMinWeighState.HandleWrongSoftwareVersion:
                        return PRIRONOR.Calralio.Properties.Text.Close;
                    case LoadMinWeighState.ReadyToFinish:
                        return PRIRONOR.Calralio.Properties.Text.Finish;
                    default:
                        return PRIRONOR.Calralio.Properties.Text.Next;
                }
            }
        }

        public string MethodName
        {
            get { return GetProperty<string>("MethodName"); }
            set { SetProperty("MethodName", value); }
        }

        public string WeighingTolerance
        {
            get { return GetProperty<string>("WeighingTolerance"); }
            set { SetProperty("WeighingTolerance", value); }
        }

        public string SmallestNetWeight
        {
            get{ return GetProperty<string>("SmallestNetWeight"); }
            set { SetProperty("SmallestNetWeight", value); }
        }

        public DateTime NextMinWeighTestDate
        {
            get { return GetProperty<DateTime>("NextMinWeighTestDate");}
            set { SetProperty("NextMinWeighTestDate", value); }
        }

        public ExpansionFactor SelectedExpansionFactor
        {
            get { return GetProperty<ExpansionFactor>("SelectedExpansionFactor");}
            set { SetProperty("SelectedExpansionFactor", value);}
        }



        #region Constructors

        public LoadMinWeighActivityViewModel(LoadMinWeighActivity activity, ICore core, IEventNotifier eventNotifier)
        {
            if (activity == null)
            {
                throw new ArgumentNullException("activity");
            }
            if (eventNotifier == null)
            {
                throw new ArgumentNullException("eventNotifier");
            }
            if (core == null)
            {
                throw new ArgumentNullException("core");
            }
            _activity = activity;
            _eventNotifier = eventNotifier;
            _core = core;

            // Decimals travel as text: FromString parses the user's input, and the lambda formats
            // the activity's value in the current culture.
            RegisterProperty<decimal, string>(_activity, "WeighingTolerance", FromString, weighingTolerance => weighingTolerance.ToString(CultureInfo.CurrentCulture));
            RegisterProperty<decimal, string>(_activity, "SmallestNetWeight", FromString, smallestNetWeight => smallestNetWeight.ToString(CultureInfo.CurrentCulture));
            RegisterProperty<string>(_activity, "MethodName");
            RegisterProperty<ExpansionFactor>(_activity, "SelectedExpansionFactor");
            RegisterProperty<DateTime>(_activity, "NextMinWeighTestDate");

            // ObservesProperty re-evaluates CanProceed whenever Instruction is announced, which
            // _activity_PropertyChanged does after every activity change.
            ProceedCommand = new DelegateCommand(async () => { await Proceed(); }, CanProceed).ObservesProperty(() => Instruction);
            _activity.PropertyChanged += _activity_PropertyChanged;


            ErrorsChanged += LoadMinWeighActivityViewModel_ErrorsChanged;
        }

        #endregion

        private void LoadMinWeighActivityViewModel_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            // CanProceed reads HasErrors, so a change in validation errors must re-query the
            // command.
            ProceedCommand.RaiseCanExecuteChanged();
        }

        private async void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // All three derived properties are re-announced for any property, not only State.
            RaisePropertyChanged("ProceedLabel");
            RaisePropertyChanged("Instruction");
            RaisePropertyChanged("IsEditViewVisible");
            switch (e.PropertyName)
            {
                case "State":
                    await HandleNewState();
                    break;
            }
        }

        private async Task Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// On HandleNoConnection it publishes ConnectionRequiredEvent and checks the core. If
        /// connected, it moves to InTryToConnectState and proceeds, which restores the interrupted
        /// step; if not, it stays in ConnectionDialogCanceledState. SetActivityState raises State
        /// again, but neither new state re-enters this branch.
        /// </summary>
        private async Task HandleNewState()
        {
            if (_activity.State == LoadMinWeighState.HandleNoConnection)
            {
                _eventNotifier.Publish(new ConnectionRequiredEvent());
                if (_core.CoreState == CoreState.Connected)
                {
                    _activity.SetActivityState(LoadMinWeighState.InTryToConnectState);
                }
                else
                {
                    //Connection is still missing 
                    _activity.SetActivityState(LoadMinWeighState.ConnectionDialogCanceledState);
                    return;
                }
                await Proceed();
            }

        }

        private bool CanProceed()
        {
            // In InInitState, in LoadingData or with errors, the command is enabled only when the
            // core is disconnected, or with errors in HandleWrongSoftwareVersion; LoadingData
            // while connected gives false, and all other cases give true.
            if (_activity.State == LoadMinWeighState.InInitState || _activity.State == LoadMinWeighState.LoadingData || HasErrors)
            {
                if (_core.CoreState != CoreState.Connected)
                    return true;
                return _activity.State == LoadMinWeighState.HandleWrongSoftwareVersion;
            }

            return true;
        }

        public decimal FromString(string stringValue)
        {
            // Null throws ArgumentNullException; empty text skips the separator check but fails to
            // parse and throws ArgumentException.
            if (stringValue == null)
            {
                throw new ArgumentNullException("stringValue");
            }

            if (stringValue.Length > 0)
            {
                // Text containing ',' or '.' must contain the culture's decimal separator: where
                // it is ',', "0.5" throws and "0,5" passes; where it is '.', "1,000" throws
                // because it has no '.'.
                if (stringValue.Contains(",") || stringValue.Contains("."))
                {
                    if (!stringValue.Contains(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
                    {
                        throw new ArgumentException();
                    }
                }
            }

            decimal result;
            // NumberStyles.Any also accepts signs, currency symbols, exponents and group
            // separators in the current culture.
            if (!decimal.TryParse(stringValue, NumberStyles.Any, CultureInfo.CurrentCulture, out result))
            {
                throw new ArgumentException(Calralio.Balance.Properties.Text.ArgumentExceptionNotWithinExpectedRange);
            }

            return result;
        }
        
    }
}
