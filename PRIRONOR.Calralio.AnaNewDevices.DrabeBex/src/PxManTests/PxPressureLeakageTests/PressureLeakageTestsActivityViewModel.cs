/*
 * Presents a pressure leakage test activity to the UI and turns user actions into calls on that
 * activity. The test state, result list, error list and device message are read straight from the
 * activity, and the two system pressures are mirrored through RegisterProperty with string/float
 * conversion. Five commands forward start, stop and reset-mechanics requests to the activity, and
 * each is gated by a check on the current test state. On any activity PropertyChanged, the view
 * model re-raises its own notifications and re-queries CanExecute on the proceed command and all
 * five commands, so buttons and instruction text follow the activity's state.
 */
using System;
using Prism.Commands;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using System.Collections.ObjectModel;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.PxManTests.PxPressureLeakageTests
{
    public class PressureLeakageTestsActivityViewModel : ChecklistActivityViewModel
    {
        private readonly PressureLeakageTestsActivity _activity;

        public DelegateCommand StartStandardTestAsyncCommand { get; }
        public DelegateCommand StartExtendedTestAsyncCommand { get; }
        public DelegateCommand StopStandardTestAsyncCommand { get; }
        public DelegateCommand StopExtendedTestAsyncCommand { get; }
        public DelegateCommand ResetMechanicsAsyncCommand { get; }

        /// <summary>
        /// Read through on every get with no cached copy, so bindings only refresh when
        /// _activity_PropertyChanged raises this name.
        /// </summary>
        public PressureLeakageTestsState ActPxManTestsState { get { return _activity.ActPxManTestsState; } }
        public ObservableCollection<IDrabeBexTestStepResult> ResultsList { get { return _activity.ResultsList; } }
        /// <summary>
        /// Private because its only use is building the failed-state instruction text.
        /// </summary>
        private string DeviceMessage { get { return _activity.DeviceMessage; }   }
        /// <summary>
        /// The cast exposes the base checklist state, which is separate from ActPxManTestsState and
        /// is what the Instruction fallback switches on.
        /// </summary>
        public ChecklistActivityState ActActivityState { get { return ((ChecklistActivity)_activity).State; }  }
        public ObservableCollection<IDrabeBexTestError> ErrorList { get { return _activity.ErrorList; } }

        public override Instruction Instruction
        {
            get
            {
                // Rebuilt on every get from the test state; test states not listed here, such as
                // ReadyState, fall through to the checklist state below.
                switch (ActPxManTestsState)
                {
                    case PressureLeakageTestsState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    case PressureLeakageTestsState.StandardTestFailedState:
                    case PressureLeakageTestsState.ExtendedTestFailedState:
                        // Quotes the device's message on its own line after a carriage return; the
                        // user is pointed to reset mechanics, which CanResetMechanics allows in
                        // both failed states.
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r" + "\"" + DeviceMessage + "\"", DrabeBexText.ClickResetMechanicsToContinue, InstructionCharacter.Exclamationmark);
                    case PressureLeakageTestsState.StandardTestStartedState:
                    case PressureLeakageTestsState.StandardTestRunningState:
                        return new Instruction(DrabeBexText.FillPumpTestIsRunning, DrabeBexText.PleaseWait);
                    case PressureLeakageTestsState.ExtendedTestStartedState:
                    case PressureLeakageTestsState.ExtendedTestRunningState:
                        return new Instruction(DrabeBexText.PressureLeakageTestIsRunning, DrabeBexText.PleaseWait);

                    case PressureLeakageTestsState.StandardTestStoppedState:
                    case PressureLeakageTestsState.ExtendedTestStoppedState:
                        return new Instruction(DrabeBexText.CancellingTest, DrabeBexText.PleaseWait);

                    case PressureLeakageTestsState.StandardTestDoneState:
                    case PressureLeakageTestsState.ExtendedTestDoneState:
                        return new Instruction(DrabeBexText.ClickFinishToEndTheTask);

                    default:
                        {
                            // Any checklist state other than these three throws, so reaching this
                            // fallback in another checklist state breaks the Instruction getter.
                            switch (((ChecklistActivity)_activity).State)
                            {
                                case ChecklistActivityState.FillPumpRunningState:
                                case ChecklistActivityState.PressureLeakageRunningState:
                                case ChecklistActivityState.ReadyState:
                                    return new Instruction(DrabeBexText.ClickTheTestStartButton, DrabeBexText.ClickFinishToEndTheTask);
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                        }
                }
            }
        }

        /// <summary>
        /// String forms for binding, kept in sync with the activity's float values by the
        /// RegisterProperty calls in the constructor.
        /// </summary>
        public string ActSystemPressure1 { get { return GetProperty<string>(); } set { SetProperty(value); } }
        public string ActSystemPressure2 { get { return GetProperty<string>(); } set { SetProperty(value); } }

        public PressureLeakageTestsActivityViewModel(PressureLeakageTestsActivity activity)
            : base(activity)
        {
            _activity = activity;
            // The async lambda becomes a fire-and-forget handler, so an exception from the awaited
            // call is not returned to the command's caller. Both start commands share CanDo, so
            // either test can only start from ReadyState.
            StartStandardTestAsyncCommand = new DelegateCommand(async () =>
            {
                await _activity.StartStandardTestAsync();
            }, CanDo);

            StartExtendedTestAsyncCommand = new DelegateCommand(async () =>
            {
                await _activity.StartExtendedTestAsync();
            }, CanDo);

            // Each stop command is enabled only while its own test is in the running state, not
            // while it is only started.
            StopStandardTestAsyncCommand = new DelegateCommand(async () =>
            {
                await _activity.StopStandardTestAsyncAsync();
            }, CanStopStandard);

            StopExtendedTestAsyncCommand = new DelegateCommand(async () =>
            {
                await _activity.StopExtendedTestAsyncAsync();
            }, CanStopExtended);

            ResetMechanicsAsyncCommand = new DelegateCommand(async () =>
            {
                await _activity.ResetMechanicsAsync();
            }, CanResetMechanics);

            // The two lambdas convert between the activity's float? value and this view model's
            // string property.
            RegisterProperty<float?, string>(_activity,nameof(ActSystemPressure1), FloatFromString, i=>i.ToString());

            RegisterProperty<float?, string>(_activity,nameof(ActSystemPressure2), FloatFromString, i => i.ToString());

            // Subscribed after all commands are created, because the handler calls
            // RaiseCanExecuteChanged on each of them.
            _activity.PropertyChanged += _activity_PropertyChanged;
        }

        /// <summary>
        /// TryParse uses the current culture: "12.5" gives 12.5 where '.' is the decimal separator,
        /// while null or "abc" gives null instead of throwing.
        /// </summary>
        private float? FloatFromString(string stringValue)
        {
            float result;
            if (float.TryParse(stringValue, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Does not look at e.PropertyName, so every change on the activity refreshes all dependent
        /// bindings and command states.
        /// </summary>
        private void _activity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Instruction));
            RaisePropertyChanged(nameof(ActPxManTestsState));
            RaisePropertyChanged(nameof(ResultsList));
            RaisePropertyChanged(nameof(ProceedLabel));
            ProceedCommand.RaiseCanExecuteChanged();
            StartStandardTestAsyncCommand.RaiseCanExecuteChanged();
            StartExtendedTestAsyncCommand.RaiseCanExecuteChanged();
            StopStandardTestAsyncCommand.RaiseCanExecuteChanged();
            StopExtendedTestAsyncCommand.RaiseCanExecuteChanged();
            ResetMechanicsAsyncCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Allowed from ReadyState as well as after a failure, but never while a test is started,
        /// running or stopping.
        /// </summary>
        private bool CanResetMechanics()
        {
            return ActPxManTestsState == PressureLeakageTestsState.ReadyState
                || ActPxManTestsState == PressureLeakageTestsState.StandardTestFailedState
                || ActPxManTestsState == PressureLeakageTestsState.ExtendedTestFailedState;
        }

        private bool CanDo()
        {
            return ActPxManTestsState == PressureLeakageTestsState.ReadyState;
        }
        private bool CanStopExtended()
        {
            return ActPxManTestsState == PressureLeakageTestsState.ExtendedTestRunningState;
        }
        private bool CanStopStandard()
        {
            return ActPxManTestsState == PressureLeakageTestsState.StandardTestRunningState;
        }

        /// <summary>
        /// async void to match the override; the activity's own Proceed does the work and its state
        /// changes come back through PropertyChanged.
        /// </summary>
        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        /// <summary>
        /// Finishing is blocked while any test is started, running, stopping or resetting, and also
        /// while HasErrors is true, even in an allowed state.
        /// </summary>
        public override bool CanProceed()
        {
            return (ActPxManTestsState == PressureLeakageTestsState.ReadyState
                    || ActPxManTestsState == PressureLeakageTestsState.ExtendedTestFailedState
                    || ActPxManTestsState == PressureLeakageTestsState.StandardTestFailedState
                    || ActPxManTestsState == PressureLeakageTestsState.StandardTestDoneState
                    || ActPxManTestsState == PressureLeakageTestsState.ExtendedTestDoneState) && !HasErrors;
        }
    }
}
