/*
 * Presents a pump test activity to the view. A mechanics reset command and six pump start commands
 * forward to the activity, while state, errors and pump results are read straight through. Any
 * PropertyChanged from the activity re-raises Instruction, the state and ProceedLabel, and
 * re-evaluates Proceed and all seven commands. The StartedStates table turns an armed state into a
 * pump number, and Instruction, ProceedLabel and CanProceed all use it to tell an armed pump from
 * the other states.
 */
using System.Collections.ObjectModel;
using System.Linq;
using PRIRONOR.Calralio.Activity.Checklist;
using PRIRONOR.Calralio.AnaNewDevices.DrabeBex.Properties;
using PRIRONOR.Calralio.Style.Controls;
using Prism.Commands;

namespace PRIRONOR.Calralio.AnaNewDevices.DrabeBex.AutoTests.Peripherals.Pumps
{
    /// <summary>
    /// View model of the pump output test: a Start command arms the test of one pump (the
    /// technician connects the service test box), Proceed runs it.
    /// </summary>
    public class PumpsTestActivityViewModel : ChecklistActivityViewModel
    {
        private readonly PumpsTestActivity _activity;

        public PumpsTestActivityViewModel(PumpsTestActivity activity) : base(activity)
        {
            _activity = activity;
            ResetMechanicsAsyncCommand = new DelegateCommand(async () => await _activity.ResetMechanicsAsync(), CanDo);
            StartPump1TestAsyncCommand = new DelegateCommand(async () => await _activity.StartPump1TestAsync(), CanDo);
            StartPump2TestAsyncCommand = new DelegateCommand(async () => await _activity.StartPump2TestAsync(), CanDo);
            StartPump3TestAsyncCommand = new DelegateCommand(async () => await _activity.StartPump3TestAsync(), CanDo);
            StartPump4TestAsyncCommand = new DelegateCommand(async () => await _activity.StartPump4TestAsync(), CanDo);
            StartPump5TestAsyncCommand = new DelegateCommand(async () => await _activity.StartPump5TestAsync(), CanDo);
            StartPump6TestAsyncCommand = new DelegateCommand(async () => await _activity.StartPump6TestAsync(), CanDo);
            // Prism's DelegateCommand does not re-query CanDo by itself. This handler refreshes
            // every binding on any activity change, ignoring which property changed.
            _activity.PropertyChanged += (sender, e) =>
            {
                RaisePropertyChanged(nameof(Instruction));
                RaisePropertyChanged(nameof(ActPumpsTestState));
                RaisePropertyChanged(nameof(ProceedLabel));
                ProceedCommand.RaiseCanExecuteChanged();
                foreach (var command in new[] { ResetMechanicsAsyncCommand, StartPump1TestAsyncCommand, StartPump2TestAsyncCommand, StartPump3TestAsyncCommand,
                    StartPump4TestAsyncCommand, StartPump5TestAsyncCommand, StartPump6TestAsyncCommand })
                {
                    command.RaiseCanExecuteChanged();
                }
            };
        }

        public DelegateCommand ResetMechanicsAsyncCommand { get; }
        public DelegateCommand StartPump1TestAsyncCommand { get; }
        public DelegateCommand StartPump2TestAsyncCommand { get; }
        public DelegateCommand StartPump3TestAsyncCommand { get; }
        public DelegateCommand StartPump4TestAsyncCommand { get; }
        public DelegateCommand StartPump5TestAsyncCommand { get; }
        public DelegateCommand StartPump6TestAsyncCommand { get; }

        public PumpsTestState ActPumpsTestState => _activity.ActPumpsTestState;
        public ObservableCollection<IDrabeBexTestError> ErrorList => _activity.ErrorList;
        public ObservableCollection<PumpTestResult> PumpTestResults => _activity.PumpTestResults;

        /// <summary>
        /// Kept in pump order so that index + 1 is the pump number that Instruction shows.
        /// </summary>
        private static readonly PumpsTestState[] StartedStates =
        {
            PumpsTestState.Pump1TestStartedState, PumpsTestState.Pump2TestStartedState, PumpsTestState.Pump3TestStartedState,
            PumpsTestState.Pump4TestStartedState, PumpsTestState.Pump5TestStartedState, PumpsTestState.Pump6TestStartedState
        };

        public override Instruction Instruction
        {
            get
            {
                // IndexOf gives -1 for a state outside the table, so pump is 0 and the switch
                // below decides. For example, Pump3TestStartedState is at index 2 and gives pump
                // 3.
                var pump = System.Array.IndexOf(StartedStates, ActPumpsTestState) + 1;
                if (pump > 0)
                {
                    return new Instruction(string.Format(DrabeBexText.ConnectServiceTestBoxToPump, pump, " "), DrabeBexText.ClickNextToStartTheTest);
                }
                switch (ActPumpsTestState)
                {
                    case PumpsTestState.ResetMechanicsState:
                        return new Instruction(DrabeBexText.ResetMechanics, DrabeBexText.PleaseWait);
                    case PumpsTestState.PumpTestRunningState:
                        return new Instruction(DrabeBexText.TestIsRunning, DrabeBexText.PleaseWait);
                    case PumpsTestState.PumpTestFailedState:
                        // A failed pump test is shown as a warning, with the device message quoted
                        // after a carriage return.
                        return new Instruction(DrabeBexText.MessageFromDevice + "\r\"" + _activity.DeviceMessage + "\"", DrabeBexText.ClickAnyControlToContinue, InstructionCharacter.Warning);
                    default:
                        // Reached in ReadyState and in every state not listed above.
                        return new Instruction(DrabeBexText.ClickTheTestButton, DrabeBexText.ClickFinishToEndTheTask);
                }
            }
        }

        /// <summary>
        /// While a pump is armed the Proceed button reads Next, because Proceed then runs the test;
        /// in other states the base label stays.
        /// </summary>
        public override string ProceedLabel => StartedStates.Contains(ActPumpsTestState) ? Calralio.Properties.Text.Next : base.ProceedLabel;

        /// <summary>
        /// The start and reset commands are disabled in the started states, so the armed pump
        /// cannot be switched before its test runs.
        /// </summary>
        private bool CanDo()
        {
            return ActPumpsTestState == PumpsTestState.ReadyState || ActPumpsTestState == PumpsTestState.PumpTestFailedState;
        }

        public override async void Proceed()
        {
            await _activity.Proceed();
        }

        public override bool CanProceed()
        {
            // Proceed is possible in Ready, failed or an armed state, and only while HasErrors is
            // false.
            return (CanDo() || StartedStates.Contains(ActPumpsTestState)) && !HasErrors;
        }
    }
}
