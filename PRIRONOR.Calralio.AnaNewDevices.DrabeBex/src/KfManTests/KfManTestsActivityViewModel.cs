/*
 * A view model over a KfManTestsActivity that turns the activity's async device operations (fan,
 * air pump, stop valve, heating tube, oven temperature and gas flow tests, mechanics reset) into
 * delegate commands. Each command is enabled only in specific KfManTestsState values. It listens
 * to the activity's PropertyChanged event. Temperature and flow changes are checked against a
 * tolerance band while their test runs, and any other change re-raises the state-derived
 * properties and every command's can-execute state. The Instruction getter maps the current state
 * to the prompt pair shown to the user.
 */
using System;
using System.ComponentModel;
using System.Windows;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.KfManTests
{
    public class KfManTestsActivityViewModel : ChecklistActivityViewModel
    {
        /// <summary>
        /// The activity that owns the test state, results, errors and device operations; every
        /// command and most properties read through it.
        /// </summary>
        private readonly KfManTestsActivity _activity;

        public DelegateCommand StartOvenFanAsyncCommand { get; }
        public DelegateCommand StopOvenFanAsyncCommand { get; }
        public DelegateCommand StartAirPumpAsyncCommand { get; }
        public DelegateCommand StopAirPumpAsyncCommand { get; }
        public DelegateCommand StartStopValveAsyncCommand { get; }
        public DelegateCommand StopStopValveAsyncCommand { get; }
        public DelegateCommand StartHeatingTubeAsyncCommand { get; }
        public DelegateCommand StopHeatingTubeAsyncCommand { get; }
        public DelegateCommand ResetMechanicsAsyncCommand { get; }
        public DelegateCommand RunOvenTemperatureTestAsyncCommand { get; }
        public DelegateCommand StopOvenAsyncCommand { get; }
        public DelegateCommand StartGasFlowTestAsyncCommand { get; }
        public DelegateCommand StopGasFlowTestAsyncCommand { get; }
        /// <summary>
        /// Read from the activity on each access, so bindings only see a new value when
        /// _activity_PropertyChanged raises a notification for this name.
        /// </summary>
        public KfManTestsState ActKfManTestsState => _activity.ActKfManTestsState;
        public System.Collections.ObjectModel.ObservableCollection<IDrabeBexTestStepResult> ResultsList =>
            _activity.ResultsList;

        /// <summary>
        /// Private and only used to put the device's own text into the failure-state instruction.
        /// </summary>
        private string DeviceMessage => _activity.DeviceMessage;

        /// <summary>
        /// Pass-through flags read from the activity on each access.
        /// </summary>
        public bool HasStopValve => _activity.HasStopValve;
        public bool HasHeatingTube => _activity.HasHeatingTube;
        public bool HasAirPump => _activity.HasAirPump;
        public bool HasGasFlowTest => _activity.HasGasFlowTest;

        /// <summary>
        /// Consulted by Instruction only when the test state matches none of its explicit cases.
        /// </summary>
        public ChecklistActivityState ActActivityState => _activity.State;

        public System.Collections.ObjectModel.ObservableCollection<IDrabeBexTestError> ErrorList =>
            _activity.ErrorList;

        /// <summary>
        /// Backed by the base class property store under this name, and tied in the constructor to
        /// the activity's float? value of the same name through RegisterProperty.
        /// </summary>
        public string ActOvenTemperature
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string ActGasFlowRate
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string TargetOvenTemperature
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        public string TargetFlowRate
        {
            get => GetProperty<string>();
            set => SetProperty(value);
        }

        /// <summary>
        /// The test state is checked first. Only when it matches no case does the getter fall back
        /// to the checklist state, where Started, Running and Failed all give the start/finish
        /// prompt.
        /// </summary>
        public override Instruction Instruction
        {
            get
            {
                switch (ActKfManTestsState)
                {
                    case KfManTestsState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    case KfManTestsState.OvenFanFailedState:
                    case KfManTestsState.StopValveFailedState:
                    case KfManTestsState.HeatingTubeFailedState:
                    case KfManTestsState.AirPumpFailedState:
                    case KfManTestsState.OvenTempTestFailedState:
                    case KfManTestsState.GasFlowTestFailedState:
                        // Example: with DeviceMessage equal to X, the first text is
                        // MessageFromDevice followed by a carriage return and X in double quotes.
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r\"" + DeviceMessage + "\"",
                            DrabeBexText.ClickResetMechanicsToContinue,
                            InstructionCharacter.HazardWarning);
                    case KfManTestsState.OvenFanStartedState:
                    case KfManTestsState.OvenFanRunningState:
                    case KfManTestsState.OvenFanStoppedState:
                        return new Instruction(DrabeBexText.CheckWhetherIsFanIsActivated,
                            DrabeBexText.PressStopToDeactivateTheDevice);
                    case KfManTestsState.StopValveStoppedState:
                    case KfManTestsState.StopValveRunningState:

                        return new Instruction(DrabeBexText.CheckIfYouCanNotifyTheValveActivationSound,
                            DrabeBexText.PressCloseToDeactivateTheDevice);
                    case KfManTestsState.HeatingTubeStartedState:
                    case KfManTestsState.HeatingTubeStoppedState:
                    case KfManTestsState.HeatingTubeRunningState:
                        return new Instruction(DrabeBexText.CheckIfYouCanNotifyTheTubeHeatingUp,
                            DrabeBexText.PressStopToDeactivateTheDevice);
                    case KfManTestsState.AirPumpRunningState:
                    case KfManTestsState.AirPumpStoppedState:
                        return new Instruction(DrabeBexText.CheckIfYouCanNotifyThePumpActivity,
                            DrabeBexText.PressStopToDeactivateTheDevice);
                    // The Started states of the stop valve and air pump ask for a tube check and a
                    // click on Next. ProceedLabel and CanProceed handle these same two states so
                    // that Proceed is allowed and labelled Next.
                    case KfManTestsState.StopValveStartedState:
                    case KfManTestsState.AirPumpStartedState:
                        return new Instruction(DrabeBexText.MakeSureThatAllTubesAreConnectedCorrectly,
                            DrabeBexText.ClickNextInstruction);
                    case KfManTestsState.OvenFanDoneState:
                    case KfManTestsState.StopValveDoneState:
                    case KfManTestsState.HeatingTubeDoneState:
                    case KfManTestsState.AirPumpDoneState:
                    case KfManTestsState.OvenTempTestDoneState:
                    case KfManTestsState.GasFlowTestDoneState:
                        return new Instruction(DrabeBexText.WasTheTestSuccessfull,
                            DrabeBexText.SelectPassedOrFailed);
                    // Uses the same prompt as the Done group, asking the user to mark the test
                    // passed or failed.
                    case KfManTestsState.OvenTempTestStoppedState:
                        return new Instruction(DrabeBexText.WasTheTestSuccessfull,
                            DrabeBexText.SelectPassedOrFailed);
                    case KfManTestsState.OvenTempTestRunningState:
                        return new Instruction(DrabeBexText.WaitUntilActTempIsTargetTemp,
                            DrabeBexText.PressStopToDeactivateTheDevice);
                    case KfManTestsState.GasFlowTestRunningState:
                    case KfManTestsState.GasFlowTestStoppedState:
                        return new Instruction(DrabeBexText.WaitUntilActGasFlowIsTargetGasFlow,
                            DrabeBexText.PressStopToDeactivateTheDevice);
                    default:
                        switch (ActActivityState)
                        {
                            case ChecklistActivityState.Started:
                            case ChecklistActivityState.Running:
                            case ChecklistActivityState.Failed:
                                return new Instruction(DrabeBexText.ClickTheStartButton,
                                    DrabeBexText.ClickFinishToEndTheTask);
                            case ChecklistActivityState.Done:
                            default:
                                // Done, and any checklist state not listed, throw
                                // ArgumentOutOfRangeException when the test state also matches no
                                // case, so reading Instruction in that combination fails.
                                throw new ArgumentOutOfRangeException();
                        }
                }
            }
        }

        /// <summary>
        /// Builds each command as an async lambda over the matching activity method, paired with a
        /// state-based guard. It then subscribes to the activity's changes and registers the four
        /// numeric string properties.
        /// </summary>
        public KfManTestsActivityViewModel(KfManTestsActivity activity) : base(activity)
        {
            _activity = activity;
            // The async lambda is passed where DelegateCommand takes an Action, so it runs as
            // async void: the command returns at the first await and does not track when the
            // activity call completes.
            StartOvenFanAsyncCommand =
                new DelegateCommand(async () => await _activity.StartKfOvenFanAsync(), CanDo);
            StopOvenFanAsyncCommand =
                new DelegateCommand(async () => await _activity.StopKfOvenFanAsync(), CanOvenFanStop);
            StartAirPumpAsyncCommand =
                new DelegateCommand(async () => await _activity.StartAirPumpAsync(), CanDo);
            StopAirPumpAsyncCommand =
                new DelegateCommand(async () => await _activity.StopAirPumpAsync(), CanStopAirPump);
            StartStopValveAsyncCommand =
                new DelegateCommand(async () => await _activity.StartKfStopValveAsync(), CanDo);
            StopStopValveAsyncCommand =
                new DelegateCommand(async () => await _activity.StopKfStopValveAsync(), CanStopStopValve);
            StartHeatingTubeAsyncCommand =
                new DelegateCommand(async () => await _activity.StartKfHeatingTubeAsync(), CanDo);
            StopHeatingTubeAsyncCommand =
                new DelegateCommand(async () => await _activity.StopKfHeatingTubeAsync(), CanStopHeatingTube);
            ResetMechanicsAsyncCommand =
                new DelegateCommand(async () => await _activity.ResetMechanicsAsync(), CanResetMechanics);
            RunOvenTemperatureTestAsyncCommand =
                new DelegateCommand(async () => await _activity.RunOvenTemperatureTestAsync(),
                    CanOvenTemperatureTestStart);
            StopOvenAsyncCommand =
                new DelegateCommand(async () => await _activity.StopOvenAsync(), CanOvenBeStopped);
            StartGasFlowTestAsyncCommand =
                new DelegateCommand(async () => await _activity.RunGasFlowTestAsync(), CanGasFlowTestBeStart);
            StopGasFlowTestAsyncCommand =
                new DelegateCommand(async () => await _activity.StopGasFlowTestAsync(), CanGasFlowTestBeStopped);

            // Subscribed only after every command is assigned, because the handler calls
            // RaiseCanExecuteChanged on all of them.
            _activity.PropertyChanged += _activity_PropertyChanged;

            // Each registration pairs FloatFromString for turning the displayed string into float?
            // with ToString for the reverse direction, matched to the activity property by the
            // given name.
            RegisterProperty<float?, string>(_activity, nameof(TargetOvenTemperature), FloatFromString, i => i.ToString());
            RegisterProperty<float?, string>(_activity, nameof(TargetFlowRate), FloatFromString, i => i.ToString());
            RegisterProperty<float?, string>(_activity, nameof(ActOvenTemperature), FloatFromString, i => i.ToString());
            RegisterProperty<float?, string>(_activity, nameof(ActGasFlowRate), FloatFromString, i => i.ToString());
        }

        /// <summary>
        /// Parses with float.TryParse under the current culture. Example: "12.5" gives 12.5, while
        /// "abc" or null gives null instead of throwing.
        /// </summary>
        private float? FloatFromString(string stringValue) =>
            float.TryParse(stringValue, out var result) ? result : (float?) null;

        /// <summary>
        /// Handles the activity's notifications in three branches: oven temperature validation, gas
        /// flow validation, and a full refresh for any other property name.
        /// </summary>
        private void _activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ActOvenTemperature))
            {
                // Outside the oven test's Running state, the error is always cleared. While
                // running, the band is target ±3 with strict comparisons. Example: for target 150,
                // an actual of 146 is below 147 and sets the error, while 147 through 153 clear
                // it. If either value is null, the lifted comparisons are false and the error is
                // cleared.
                if (ActKfManTestsState == KfManTestsState.OvenTempTestRunningState)
                    if (_activity.ActOvenTemperature < _activity.TargetOvenTemperature - 3 ||
                        _activity.ActOvenTemperature > _activity.TargetOvenTemperature + 3)
                        SetError(nameof(ActOvenTemperature), DrabeBexText.PlusMinus3Grad);
                    else
                        ClearError(nameof(ActOvenTemperature));
                else
                    ClearError(nameof(ActOvenTemperature));
            }
            else if (e.PropertyName == nameof(ActGasFlowRate))
            {
                // Same pattern with a ±5 band. Example: for target 100, an actual of 94 sets the
                // error, while 95 or 105 clear it. Outside GasFlowTestRunningState, the error is
                // always cleared.
                if (ActKfManTestsState == KfManTestsState.GasFlowTestRunningState)
                    if (_activity.ActGasFlowRate < _activity.TargetFlowRate - 5 ||
                        _activity.ActGasFlowRate > _activity.TargetFlowRate + 5)
                        SetError(nameof(ActGasFlowRate), DrabeBexText.PlusMinus5MlMin);
                    else
                        ClearError(nameof(ActGasFlowRate));
                else
                    ClearError(nameof(ActGasFlowRate));
            }
            else
            {
                // These getters read the activity directly and raise nothing on their own, so
                // every state-derived property is re-announced here after any other activity
                // change.
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ActKfManTestsState));
                RaisePropertyChanged(nameof(ResultsList));
                RaisePropertyChanged(nameof(ProceedLabel));
                RaisePropertyChanged(nameof(HasHeatingTube));
                RaisePropertyChanged(nameof(HasStopValve));
                RaisePropertyChanged(nameof(HasAirPump));
                RaisePropertyChanged(nameof(ActOvenTemperature));
                RaisePropertyChanged(nameof(ActGasFlowRate));
                RaisePropertyChanged(nameof(Checklist));

                // Re-evaluates every command guard. Several guards also depend on HasErrors, which
                // SetError and ClearError in the branches above change.
                ProceedCommand.RaiseCanExecuteChanged();
                StartOvenFanAsyncCommand.RaiseCanExecuteChanged();
                StopOvenFanAsyncCommand.RaiseCanExecuteChanged();
                StartAirPumpAsyncCommand.RaiseCanExecuteChanged();
                StopAirPumpAsyncCommand.RaiseCanExecuteChanged();
                StartStopValveAsyncCommand.RaiseCanExecuteChanged();
                StopStopValveAsyncCommand.RaiseCanExecuteChanged();
                StartHeatingTubeAsyncCommand.RaiseCanExecuteChanged();
                StopHeatingTubeAsyncCommand.RaiseCanExecuteChanged();
                ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
                RunOvenTemperatureTestAsyncCommand.RaiseCanExecuteChanged();
                StopOvenAsyncCommand.RaiseCanExecuteChanged();
                StartGasFlowTestAsyncCommand.RaiseCanExecuteChanged();
                StopGasFlowTestAsyncCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Each stop guard, here and below, enables its command only in that device's or test's
        /// Running state.
        /// </summary>
        private bool CanOvenFanStop()
        {
            return ActKfManTestsState == KfManTestsState.OvenFanRunningState;
        }

        private bool CanGasFlowTestBeStopped()
        {
            return ActKfManTestsState == KfManTestsState.GasFlowTestRunningState;
        }

        /// <summary>
        /// Start guards, here, in CanOvenTemperatureTestStart and in CanDo, require ReadyState and
        /// no validation errors. A temperature or flow error therefore blocks every start command.
        /// </summary>
        private bool CanGasFlowTestBeStart()
        {
            return ActKfManTestsState == KfManTestsState.ReadyState && !HasErrors;
        }

        private bool CanStopAirPump()
        {
            return ActKfManTestsState == KfManTestsState.AirPumpRunningState;
        }

        private bool CanStopStopValve()
        {
            return ActKfManTestsState == KfManTestsState.StopValveRunningState;
        }

        private bool CanStopHeatingTube()
        {
            return ActKfManTestsState == KfManTestsState.HeatingTubeRunningState;
        }

        /// <summary>
        /// Reset is allowed from ReadyState or from any of the six Failed states, and is not
        /// blocked by validation errors.
        /// </summary>
        private bool CanResetMechanics()
        {
            return (ActKfManTestsState == KfManTestsState.ReadyState || ActKfManTestsState == KfManTestsState.OvenFanFailedState ||
                   ActKfManTestsState == KfManTestsState.HeatingTubeFailedState || ActKfManTestsState == KfManTestsState.StopValveFailedState ||
                   ActKfManTestsState == KfManTestsState.AirPumpFailedState || ActKfManTestsState == KfManTestsState.OvenTempTestFailedState ||
                   ActKfManTestsState == KfManTestsState.GasFlowTestFailedState);
        }

        private bool CanOvenTemperatureTestStart()
        {
            return ActKfManTestsState == KfManTestsState.ReadyState && !HasErrors;
        }

        private bool CanOvenBeStopped()
        {
            return ActKfManTestsState == KfManTestsState.OvenTempTestRunningState;
        }

        /// <summary>
        /// Shared guard for the fan, air pump, stop valve and heating tube start commands.
        /// </summary>
        private bool CanDo()
        {
            return ActKfManTestsState == KfManTestsState.ReadyState && !HasErrors;
        }

        /// <summary>
        /// An async void override that awaits the activity's Proceed; the caller regains control at
        /// the first await and does not see completion or exceptions.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// Allows Proceed from ReadyState, from the Started states of the air pump, heating tube
        /// and stop valve, and from the Failed states of the air pump, heating tube, stop valve,
        /// oven fan and gas flow test, in each case only while there are no validation errors.
        /// </summary>
        public override bool CanProceed()
        {
            return (ActKfManTestsState == KfManTestsState.ReadyState ||
                    ActKfManTestsState == KfManTestsState.AirPumpStartedState ||
                    ActKfManTestsState == KfManTestsState.HeatingTubeStartedState ||
                    ActKfManTestsState == KfManTestsState.StopValveStartedState ||
                    ActKfManTestsState == KfManTestsState.ReadyState ||
                    ActKfManTestsState == KfManTestsState.AirPumpFailedState ||
                    ActKfManTestsState == KfManTestsState.HeatingTubeFailedState ||
                    ActKfManTestsState == KfManTestsState.StopValveFailedState ||
                    ActKfManTestsState == KfManTestsState.OvenFanFailedState ||
                    ActKfManTestsState == KfManTestsState.GasFlowTestFailedState) && !HasErrors;
        }

        /// <summary>
        /// Shows Text.Next for the air pump and stop valve Started states, matching their
        /// instruction to click Next. Every other state keeps the base label.
        /// </summary>
        public override string ProceedLabel
        {
            get
            {
                if (ActKfManTestsState == KfManTestsState.AirPumpStartedState ||
                    ActKfManTestsState == KfManTestsState.StopValveStartedState)
                    return Text.Next;
                return base.ProceedLabel;
            }
        }
    }
}
