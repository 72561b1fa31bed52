/*
 * Connects a manual pump test activity to a checklist view. Read-only state, results and per-pump
 * flags are passed straight through from the activity, and six pump-type selections and six speed
 * texts are registered with it. Reset, start and stop commands forward to the activity's async
 * methods. They are enabled by its test state and, for starts, by validation of that pump's speed.
 * Any property change on the activity re-raises a fixed set of notifications and re-checks every
 * command, and a validation change re-checks the commands plus ProceedCommand. Instruction picks
 * its text from the test state first and the checklist state second.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PumpStirrerManTest.Pumps
{
    public class PumpsTestManualActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// The wrapped activity: every pass-through getter reads from it and every command body
        /// awaits one of its methods; the constructor subscribes to its PropertyChanged.
        /// </summary>
        private readonly PumpsTestManualActivity _activity;

        #region Commands
        /// <summary>
        /// Each command wraps an async lambda around one activity method, so Execute returns at the
        /// lambda's first await while the device operation continues.
        /// </summary>
        public DelegateCommand ResetMechanicsAsyncCommand { get; }
        /// <summary>
        /// The Cw and Ccw commands of one pump share the same speed gate, so an invalid speed for
        /// that pump disables both of its directions and leaves the other pumps untouched.
        /// </summary>
        public DelegateCommand StartPump1CwTestAsyncCommand { get; }
        public DelegateCommand StartPump1CcwTestAsyncCommand { get; }
        public DelegateCommand StartPump2CwTestAsyncCommand { get; }
        public DelegateCommand StartPump2CcwTestAsyncCommand { get; }
        public DelegateCommand StartPump3CwTestAsyncCommand { get; }
        public DelegateCommand StartPump3CcwTestAsyncCommand { get; }
        public DelegateCommand StartPump4CwTestAsyncCommand { get; }
        public DelegateCommand StartPump4CcwTestAsyncCommand { get; }
        public DelegateCommand StartPump5CwTestAsyncCommand { get; }
        public DelegateCommand StartPump5CcwTestAsyncCommand { get; }
        public DelegateCommand StartPump6CwTestAsyncCommand { get; }
        public DelegateCommand StartPump6CcwTestAsyncCommand { get; }
        /// <summary>
        /// Stop commands use the parameterless CanDo, so speed validation errors never disable
        /// them; only the test state does.
        /// </summary>
        public DelegateCommand StopPump1AsyncCommand { get; }
        public DelegateCommand StopPump2AsyncCommand { get; }
        public DelegateCommand StopPump3AsyncCommand { get; }
        public DelegateCommand StopPump4AsyncCommand { get; }
        public DelegateCommand StopPump5AsyncCommand { get; }
        public DelegateCommand StopPump6AsyncCommand { get; }
        #endregion

        #region Properties
        //Enums
        public PumpsTestState ActPumpsTestState => _activity.ActPumpsTestState;
        //Lists
        public System.Collections.ObjectModel.ObservableCollection<IDrabeBexTestStepResult> ResultsList => _activity.ResultsList;
        /// <summary>
        /// Unlike ResultsList, ErrorList and PumpTypeCollection are not re-raised in
        /// _activity_PropertyChanged, so a view tracking them sees only changes made inside the
        /// collection instances it first bound to.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;
        public System.Collections.ObjectModel.ObservableCollection<PumpTypes> PumpTypeCollection => _activity.PumpTypeCollection;
        //Bool
        public bool HasPump1 => _activity.HasPump1;
        /// <summary>
        /// The HasPump and HasSpr200Pump flags are read live from the activity;
        /// _activity_PropertyChanged re-raises all twelve on every change of the activity.
        /// </summary>
        public bool HasPump2 => _activity.HasPump2;
        public bool HasPump3 => _activity.HasPump3;
        public bool HasPump4 => _activity.HasPump4;
        public bool HasPump5 => _activity.HasPump5;
        public bool HasPump6 => _activity.HasPump6;
        //Spr200
        public bool HasSpr200Pump1 => _activity.HasSpr200Pump1;
        public bool HasSpr200Pump2 => _activity.HasSpr200Pump2;
        public bool HasSpr200Pump3 => _activity.HasSpr200Pump3;
        public bool HasSpr200Pump4 => _activity.HasSpr200Pump4;
        public bool HasSpr200Pump5 => _activity.HasSpr200Pump5;
        public bool HasSpr200Pump6 => _activity.HasSpr200Pump6;
        //PumpTypes
        public PumpTypes SelectedPumpType1
        {
            // The value lives in base-class storage under this key; nameof gives the same string
            // that the constructor passes to RegisterProperty, which ties the property to the
            // activity.
            get { return GetProperty<PumpTypes>(nameof(SelectedPumpType1));}
            set { SetProperty(nameof(SelectedPumpType1), value); }
        }
        public PumpTypes SelectedPumpType2
        {
            get { return GetProperty<PumpTypes>(nameof(SelectedPumpType2)); }
            set { SetProperty(nameof(SelectedPumpType2), value); }
        }
        public PumpTypes SelectedPumpType3
        {
            get { return GetProperty<PumpTypes>(nameof(SelectedPumpType3)); }
            set { SetProperty(nameof(SelectedPumpType3), value); }
        }
        public PumpTypes SelectedPumpType4
        {
            get { return GetProperty<PumpTypes>(nameof(SelectedPumpType4)); }
            set { SetProperty(nameof(SelectedPumpType4), value); }
        }
        public PumpTypes SelectedPumpType5
        {
            get { return GetProperty<PumpTypes>(nameof(SelectedPumpType5)); }
            set { SetProperty(nameof(SelectedPumpType5), value); }
        }
        public PumpTypes SelectedPumpType6
        {
            get { return GetProperty<PumpTypes>(nameof(SelectedPumpType6)); }
            set { SetProperty(nameof(SelectedPumpType6), value); }
        }
        //Device Messages
        private string DeviceMessage => _activity.DeviceMessage;
        //Speeds
        public string Pump1Speed
        {
            // Speeds are held as text; the constructor registers them with IntFromString as the
            // string-to-uint? conversion, and CanDo(nameof(Pump1Speed)) gates this pump's start
            // commands on the errors reported for this property.
            get { return GetProperty<string>(nameof(Pump1Speed)); }
            set { SetProperty(nameof(Pump1Speed), value); }
        }
        public string Pump2Speed
        {
            get { return GetProperty<string>(nameof(Pump2Speed)); }
            set { SetProperty(nameof(Pump2Speed), value); }
        }
        public string Pump3Speed
        {
            get { return GetProperty<string>(nameof(Pump3Speed)); }
            set { SetProperty(nameof(Pump3Speed), value); }
        }
        public string Pump4Speed
        {
            get { return GetProperty<string>(nameof(Pump4Speed)); }
            set { SetProperty(nameof(Pump4Speed), value); }
        }
        public string Pump5Speed
        {
            get { return GetProperty<string>(nameof(Pump5Speed)); }
            set { SetProperty(nameof(Pump5Speed), value); }
        }
        public string Pump6Speed
        {
            get { return GetProperty<string>(nameof(Pump6Speed)); }
            set { SetProperty(nameof(Pump6Speed), value); }
        }

        /// <summary>
        /// The test state is checked before the checklist state, so while resetting, running or
        /// failed, the activity's State is never consulted.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (ActPumpsTestState)
                {
                    case PumpsTestState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    case PumpsTestState.PumpTestFailedState:
                        // The device text is quoted on a new line after the label: a device
                        // message X yields MessageFromDevice, a carriage return, then "X", with
                        // the continue hint as the second part and Error as the character.
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r" + "\"" + DeviceMessage + "\"", DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.Error);
                    case PumpsTestState.PumpTestRunningState:
                        // The trailing two newlines pad the first text, and the second text is
                        // empty because there is nothing to click while a pump runs.
                        return new Instruction(DrabeBexText.PleaseWait + "\n\n", "");
                    default:
                        // Reached for any other test state, such as ReadyState; all five listed
                        // checklist states share one instruction.
                        switch (_activity.State)
                        {
                            case ChecklistActivityState.Ready:
                            case ChecklistActivityState.ReadyToFinish:
                            case ChecklistActivityState.Completed:
                            case ChecklistActivityState.Canceled:
                            case ChecklistActivityState.Error:
                                return new Instruction(DrabeBexText.ManualPumpTestInstruction, DrabeBexText.ClickFinishToEndTheTask);
                            default:
                                // Reached when the test state is none of the three handled above
                                // and the activity is in an unknown state. The getter then
                                // throws, so a binding to Instruction fails in that state.
                                throw new ArgumentOutOfRangeException();
                        }

                }
            }
        }

        #endregion

        /// <summary>
        /// Commands are created before the speed properties are registered, and the CanExecute
        /// predicates are closures, so they read state and errors only when evaluated, not here.
        /// </summary>
        public PumpsTestManualActivityViewModel(PumpsTestManualActivity activity) : base(activity)
        {
            _activity = activity;
            _activity.PropertyChanged += _activity_PropertyChanged;
            ErrorsChanged += ViewModelErrorsChanged;

            #region Commands
            // The parameterless CanDo method group becomes the Func<bool> predicate, so reset is
            // allowed only in ReadyState or PumpTestFailedState.
            ResetMechanicsAsyncCommand = new DelegateCommand(async () => { await _activity.ResetMechanicsAsync(); }, CanDo);
                // Registers each pump-type selection with the activity under its property name,
                // with no conversion because both sides use PumpTypes.
                RegisterProperty<PumpTypes>(_activity, nameof(SelectedPumpType1));
            RegisterProperty<PumpTypes>(_activity, nameof(SelectedPumpType2));
            RegisterProperty<PumpTypes>(_activity, nameof(SelectedPumpType3));
            RegisterProperty<PumpTypes>(_activity, nameof(SelectedPumpType4));
            RegisterProperty<PumpTypes>(_activity, nameof(SelectedPumpType5));
            RegisterProperty<PumpTypes>(_activity, nameof(SelectedPumpType6));

            // CanDo(name) returns a new closure per command; the speed name it captures decides
            // which property's errors can disable this command.
            StartPump1CwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump1CwTestAsync(); }, CanDo(nameof(Pump1Speed)));
            StartPump2CwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump2CwTestAsync(); }, CanDo(nameof(Pump2Speed)));
            StartPump3CwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump3CwTestAsync(); }, CanDo(nameof(Pump3Speed)));
            StartPump4CwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump4CwTestAsync(); }, CanDo(nameof(Pump4Speed)));
            StartPump5CwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump5CwTestAsync(); }, CanDo(nameof(Pump5Speed)));
            StartPump6CwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump6CwTestAsync(); }, CanDo(nameof(Pump6Speed)));

            StartPump1CcwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump1CcwTestAsync(); }, CanDo(nameof(Pump1Speed)));
            StartPump2CcwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump2CcwTestAsync(); }, CanDo(nameof(Pump2Speed)));
            StartPump3CcwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump3CcwTestAsync(); }, CanDo(nameof(Pump3Speed)));
            StartPump4CcwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump4CcwTestAsync(); }, CanDo(nameof(Pump4Speed)));
            StartPump5CcwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump5CcwTestAsync(); }, CanDo(nameof(Pump5Speed)));
            StartPump6CcwTestAsyncCommand = new DelegateCommand(async () => { await _activity.StartPump6CcwTestAsync(); }, CanDo(nameof(Pump6Speed)));

            // Stop commands carry the same state-only guard as reset.
            StopPump1AsyncCommand = new DelegateCommand(async () => { await _activity.StopPump1Async(); }, CanDo);
            StopPump2AsyncCommand = new DelegateCommand(async () => { await _activity.StopPump2Async(); }, CanDo);
            StopPump3AsyncCommand = new DelegateCommand(async () => { await _activity.StopPump3Async(); }, CanDo);
            StopPump4AsyncCommand = new DelegateCommand(async () => { await _activity.StopPump4Async(); }, CanDo);
            StopPump5AsyncCommand = new DelegateCommand(async () => { await _activity.StopPump5Async(); }, CanDo);
            StopPump6AsyncCommand = new DelegateCommand(async () => { await _activity.StopPump6Async(); }, CanDo);

            // Speeds cross between the activity's uint? and the view's string: IntFromString
            // parses text into uint?, and i.ToString() formats the number as text.
            RegisterProperty<uint?, string>(_activity, nameof(Pump1Speed), IntFromString, i => i.ToString());
            RegisterProperty<uint?, string>(_activity, nameof(Pump2Speed), IntFromString, i => i.ToString());
            RegisterProperty<uint?, string>(_activity, nameof(Pump3Speed), IntFromString, i => i.ToString());
            RegisterProperty<uint?, string>(_activity, nameof(Pump4Speed), IntFromString, i => i.ToString());
            RegisterProperty<uint?, string>(_activity, nameof(Pump5Speed), IntFromString, i => i.ToString());
            RegisterProperty<uint?, string>(_activity, nameof(Pump6Speed), IntFromString, i => i.ToString());
            #endregion

        }

        /// <summary>
        /// Validation changes alter CanDo(name) and CanProceed results, so all nineteen device
        /// commands and ProceedCommand are re-checked here; no property notifications are raised.
        /// </summary>
        private void ViewModelErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            ProceedCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            StartPump1CwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump2CwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump3CwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump4CwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump5CwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump6CwTestAsyncCommand.RaiseCanExecuteChanged();

            StartPump1CcwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump2CcwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump3CcwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump4CcwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump5CcwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump6CcwTestAsyncCommand.RaiseCanExecuteChanged();

            StopPump1AsyncCommand.RaiseCanExecuteChanged();
            StopPump2AsyncCommand.RaiseCanExecuteChanged();
            StopPump3AsyncCommand.RaiseCanExecuteChanged();
            StopPump4AsyncCommand.RaiseCanExecuteChanged();
            StopPump5AsyncCommand.RaiseCanExecuteChanged();
            StopPump6AsyncCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Parses with NumberStyles.Any under the invariant culture, so " 1,200 " gives 1200 and
        /// "12.0" gives 12, while "12.5", "-5", "", null and values above uint.MaxValue give null.
        /// </summary>
        private uint? IntFromString(string stringValue)
        {
            uint val;
            return uint.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out val) ? (uint?)val : null;
        }

        /// <summary>
        /// The event's PropertyName is ignored, so one change on the activity re-raises this whole
        /// list and re-checks every device command; the SelectedPumpType properties, ErrorList and
        /// PumpTypeCollection are not in it.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActPumpsTestState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));
            RaisePropertyChanged(nameof(Pump1Speed));
            RaisePropertyChanged(nameof(Pump2Speed));
            RaisePropertyChanged(nameof(Pump3Speed));
            RaisePropertyChanged(nameof(Pump4Speed));
            RaisePropertyChanged(nameof(Pump5Speed));
            RaisePropertyChanged(nameof(Pump6Speed));
            RaisePropertyChanged(nameof(HasPump1));
            RaisePropertyChanged(nameof(HasPump2));
            RaisePropertyChanged(nameof(HasPump3));
            RaisePropertyChanged(nameof(HasPump4));
            RaisePropertyChanged(nameof(HasPump5));
            RaisePropertyChanged(nameof(HasPump6));
            RaisePropertyChanged(nameof(HasSpr200Pump1));
            RaisePropertyChanged(nameof(HasSpr200Pump2));
            RaisePropertyChanged(nameof(HasSpr200Pump3));
            RaisePropertyChanged(nameof(HasSpr200Pump4));
            RaisePropertyChanged(nameof(HasSpr200Pump5));
            RaisePropertyChanged(nameof(HasSpr200Pump6));

            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
            StartPump1CwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump2CwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump3CwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump4CwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump5CwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump6CwTestAsyncCommand.RaiseCanExecuteChanged();

            StartPump1CcwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump2CcwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump3CcwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump4CcwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump5CcwTestAsyncCommand.RaiseCanExecuteChanged();
            StartPump6CcwTestAsyncCommand.RaiseCanExecuteChanged();

            StopPump1AsyncCommand.RaiseCanExecuteChanged();
            StopPump2AsyncCommand.RaiseCanExecuteChanged();
            StopPump3AsyncCommand.RaiseCanExecuteChanged();
            StopPump4AsyncCommand.RaiseCanExecuteChanged();
            StopPump5AsyncCommand.RaiseCanExecuteChanged();
            StopPump6AsyncCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Commands stay usable after a failed pump test so the operator can retry, reset or stop,
        /// matching the failed-state hint to click any control.
        /// </summary>
        private bool CanDo()
        {
            return ActPumpsTestState == PumpsTestState.ReadyState || ActPumpsTestState == PumpsTestState.PumpTestFailedState;
        }

        /// <summary>
        /// Same state rule as CanDo(), plus GetErrors for the named property must return null; any
        /// other result, even an empty one, disables the command.
        /// </summary>
        private Func<bool> CanDo(string propertyName)
        {
            return () => (ActPumpsTestState == PumpsTestState.ReadyState || ActPumpsTestState == PumpsTestState.PumpTestFailedState) && GetErrors(propertyName) == null;
        }

        /// <summary>
        /// Forwards to the activity; being async void, it returns to the caller at the await while
        /// the activity's Proceed runs on.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// Uses HasErrors across the whole view model, so any invalid speed blocks proceeding even
        /// though it only disables that one pump's start commands.
        /// </summary>
        public override bool CanProceed()
        {
            return (ActPumpsTestState == PumpsTestState.ReadyState || ActPumpsTestState == PumpsTestState.PumpTestFailedState)&& !HasErrors;
        }
    }
}
